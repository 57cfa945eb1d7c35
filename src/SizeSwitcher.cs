/*
 * Shows one of two object sets at Start according to the screen's aspect ratio. An exact 4:3 ratio
 * enables go3to2 and hides go16to10, and every other ratio does the reverse.
 */
using UnityEngine;


public class SizeSwitcher : MonoBehaviour
{

    public GameObject[] go3to2;

    public GameObject[] go16to10;

    // Use this for initialization
    void Start()
    {
        Resolution mainGameView = Screen.currentResolution;

        // Mathf.Approximately allows only a tiny tolerance, so 1024x768 (1.3333) matches while
        // 1366x1024 (1.334) counts as other.
        float ratio = (float)mainGameView.width / mainGameView.height;

        if (Mathf.Approximately(ratio, 4.0f / 3.0f))
        {
            foreach (GameObject go in go3to2)
            {
                go.SetActive(true);
            }

            foreach (GameObject go in go16to10)
            {
                go.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject go in go3to2)
            {
                go.SetActive(false);
            }

            foreach (GameObject go in go16to10)
            {
                go.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Resolves only in the editor, where the UnityEditor assembly is loaded; in a player build
    /// Type.GetType returns null and the GetMethod call throws.
    /// </summary>
    private Vector2 GetMainGameViewSize()
    {
        //Unity提供了GetSizeOfMainGameView这么个方法，只是它不是public，只能通过反射获取了

        //获取到GameView这个类，通过UnityEditor.dll
        System.Type T = System.Type.GetType("UnityEditor.GameView,UnityEditor");

        //获取到GameView的GetSizeOfMainGameView方法，方法不是pulic的，所以要用到System.Reflection.BindingFlags来辅助
        System.Reflection.MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

        //调用目标方法，由于是静态的，不需要把所属对象，填null，拿到返回值
        System.Object Res = GetSizeOfMainGameView.Invoke(null, null);

        //返回GameView窗口的分辨率
        return (Vector2)Res;
    }
}
