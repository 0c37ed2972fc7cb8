/*
 * Handles the OnTap message sent by GUI_Button by building a share message from the current
 * StageManager level and the GameResultScreen finalScore, logging it and passing it to
 * TwitterUtility.tweet.
 */
using UnityEngine;

namespace submit
{
public class TwitterButton : MonoBehaviour {

    private void OnTap()
    {
        string message = "無料アプリ「ぷくるっ！」ステージ";

        message += callevan.SingletonMonoBehaviour<callevan.StageManager>.Instance.level;
        message += "を";
        message += FindObjectOfType<callevan.GameResultScreen>().finalScore;
        message += "点分綺麗にすることができた！\n";
        message += "公式→http://game.fennefen.example/tsukuren/ #つくれん #ぷくるっ #FENNEFEN";

        Debug.Log("Tweet\n" + message);

        submit.TwitterUtility.tweet(message);
    }
}
}
