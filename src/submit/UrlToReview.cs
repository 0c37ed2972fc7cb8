/*
 * Holds the popup texts and review URL as static strings read by PopupWindow; the ios6 set is used
 * only when GetiOSVersion returns below 7.
 */
namespace submit
{
    public class UrlToReview
    {
        //必要に応じて変更する部分。
        //1.文章
        //2.選択肢を押したときに呼ばれるurl


        /// これが「スタート画面における "最初表示" の選択肢」
        public static string title = "【つくれん】";
        public static string late = "後でぷくる";
        /// <summary>
        /// PopupWindow copies url into its own field when an instance is created, so later changes
        /// reach only new instances.
        /// </summary>
        public static string url = "market://details?id=jp.co.fennefen.android.pukuru";
        public static string mes = "ぷくぷく！ぷくっぷーー？\n（プレイありがとう！）\n（レビューしてくれる？）";
        public static string yes = "ぷくるっ！";
        public static string no_forever = "ぷくらない";

        public static string ios6Title = "ぷくっぷーー！！\n（レビューまってるね！！）";
        public static string ios6Mes = string.Empty;
        public static string ios6Yes = "ぷくるっ！";
        public static string ios6late = "後でぷくる";
        public static string ios6no_forever = "ぷくらない";
    }
}
