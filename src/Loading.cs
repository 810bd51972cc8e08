// 加载界面Loading：版本检测通过后显示进度并进入主场景。
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 加载界面：在加载场景的Canvas上，默认关闭，版本检测通过后由HelloBmob启用，在PercentText里显示进度，然后进入主场景。
/// </summary>
public class Loading : MonoBehaviour
{
    /// <summary>
    /// Unity runs this Start as a coroutine. The loop shows 0%, 10% and so on up to 100%, which is
    /// eleven steps of 0.1 s each, so Main loads after about 1.1 seconds.
    /// </summary>
    private IEnumerator Start()
    {
        var percent = transform.Find("PercentText").GetComponent<Text>();
        for (var i = 0; i <= 100; i += 10)
        {
            percent.text = "正在加载" + i + "%";
            yield return new WaitForSeconds(0.1f);
        }

        SceneManager.LoadScene("Main");
    }
}
