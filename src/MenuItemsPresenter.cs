/*
 * Fetches a JSON list of shared menu items from sharedItemsURL, drops the entry whose bundle
 * matches this app's bundleId, groups the rest by their type value, and instantiates one
 * TableItemsGO table per group under the "container" child. Each table is handed its group and the
 * AppLauncher that Awake builds, so Awake must run before Start triggers the request. If the
 * request fails or times out, noInternetGO is placed in the container instead. A "shareButton"
 * child posts a store link built from bundleId through GeneralSharing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DraroTro;
using UniRx;

class MenuItemsPresenter : MonoBehaviour
{
    
    public string sharedItemsURL;
    public string secureSharedItemsURL;

    public GameObject TableItemsGO;
    public string bundleId;
    public string iosAppId;

    public GameObject noInternetGO;

    private Transform iconsContainer;

    private AppLauncher appLauncher;
    private GeneralSharing sharing;

    void Awake()
    {
        sharing = GetComponent<GeneralSharing>();
        // Any platform other than the iPhone player, the editor included, gets the Android
        // handler.
        AppLauncherHandler appLauncherHandler = Application.platform == RuntimePlatform.IPhonePlayer ? new IosAppLauncherHandler() : new AndroidAppLauncherHandler();
        appLauncher = new AppLauncher(appLauncherHandler);
    }

    // Use this for initialization
    void Start()
    {
        var shareButton = transform.Find("shareButton").GetComponent<Button>();
        shareButton.onClick.AddListener(ShareHandler);

        iconsContainer = transform.Find("container");

        LoadItems();
    }

    void LoadItems()
    {
        string url = sharedItemsURL;

        // An empty URL skips the request entirely, so neither item tables nor the no-internet
        // object appear.
        if (url.Length == 0)
        {
            return;
        }

        // Results are moved to the main thread because the handler instantiates GameObjects; a
        // response slower than five seconds goes to the error branch.
        ObservableWWW.Get(url)
        .ObserveOnMainThread()
        .Timeout(TimeSpan.FromSeconds(5))
        .Subscribe(
            x =>
        {
            JSONResultData result = JSONResultData.CreateFromJSON(x);
            if (result != null)
            {
                // Keys are item types, so items with types 1, 2, 1 give two lists, [first, third]
                // and [second], each keeping JSON order.
                Dictionary<int, List<SharedMenuItem>> sharedItemDictionary = new Dictionary<int, List<SharedMenuItem>>();

                for (int i = 0; i < result.items.Length; i++)
                {
                    var jsonItem = result.items[i];

                    // skip current app bundle id
                    if (jsonItem.bundle.Equals(bundleId))
                    {
                        continue;
                    }

                    SharedMenuItem item = new SharedMenuItem();

                    item.SetTitle(jsonItem.title)
                        .SetSubTitle(jsonItem.subtitle)
                        .SetIconImage(jsonItem.iconImage);

                    item.SetItemType(jsonItem.type)
                        .SetSort(jsonItem.sort);

                    item.SetBundleId(jsonItem.bundle)
                        .SetAttr(jsonItem.attr)
                        .SetAppId(jsonItem.appid);

                    if (!sharedItemDictionary.ContainsKey(jsonItem.type))
                    {
                        sharedItemDictionary.Add(jsonItem.type, new List<SharedMenuItem>());
                    }

                    var list = sharedItemDictionary[jsonItem.type];
                    list.Add(item);
                }

                // A prefab lacking ShareMenuItemsTable is still instantiated for its group but
                // left uninitialized.
                foreach (var keyPair in sharedItemDictionary)
                {
                    var listGO = Instantiate(TableItemsGO, iconsContainer);
                    var itemTable = listGO.GetComponent<ShareMenuItemsTable>();

                    if (itemTable != null)
                    {
                        itemTable.Init(keyPair.Value, appLauncher);
                    }
                }
            }
        },

        ex =>
        {
            Instantiate(noInternetGO, iconsContainer);
        }
        );
    }

    void ShareHandler()
    {
        // The store link is built from this app's own bundleId, not from any loaded item.
        string appLink = "https://play.google.com/store/apps/details?id=" + bundleId;

        sharing.ShareMessage("Я установил себе игру 'Бородач'. Прошу меня понять и простить!\n" + appLink);
    }
}
