/*
 * Holds the user-facing Japanese text as static string fields: dialog titles, confirmations,
 * errors, and share messages. Line breaks are written as \n, and styling uses Unity rich-text
 * color and size tags. Composite-format placeholders such as {0} mark where a value must be filled
 * in before display. The fields are static but not readonly, so any code can reassign a message
 * and every later reader sees the new text.
 */
using UnityEngine;

public class MessageData 
{
	/// <summary>
	/// Titles for the information and warning dialogs.
	/// </summary>
	public static string m_MSG_INFOTITLE = "お知らせ";
	public static string m_MSG_WARNING = "注意事項";
	
	/// <summary>
	/// Offers a retry after a communication error and says that declining returns to the title
	/// screen.
	/// </summary>
	public static string m_MSG_CHECK_ERROR_RETRY = "通信エラーが発生しました\nリトライしますか？\nリトライしない場合タイトルへ戻ります";
	/// <summary>
	/// Title shown when login is refused.
	/// </summary>
	public static string m_MSG_BANTITLE = "ログインできません";
	
	/// <summary>
	/// Stamina messages: already full, and recovered.
	/// </summary>
	public static string m_MSG_FULLSTAMINA = "スタミナが満タンです";
	public static string m_MSG_RECOVEREDSTAMINA = "スタミナを回復しました";
	
	/// <summary>
	/// Audition entry prompts and results: asks the player to join, confirms joining, and reports
	/// already being in another audition or lacking G.
	/// </summary>
	public static string m_MSG_PLEASE_ENTER_AUDITION = "オーディションへ\n参加して下さい";
	public static string m_MSG_ENTER_AUDITION = "オーディションに\n参加しました";
	public static string m_MSG_ENTERED_AUDITION = "他のオーディションに\n参加中です";
	public static string m_MSG_AUDITION_NOT_ENOUGH_G = "Gが足りません";
	
	public static string m_MSG_EXIST_AUDITION_RESULT = "オーディションの\n結果が出ました";
	
	/// <summary>
	/// Says rental costumes cannot be registered to presets.
	/// </summary>
	public static string m_MSG_RENTAL_COSTUME_PRESET = "レンタル衣装はプリセットに\n登録できません";
	
	/// <summary>
	/// Opens a color tag that m_MSG_AUDITION_ENTER_CONFIRM_B closes. Text placed between the two,
	/// such as a cost, shows in that color, followed by the G unit and a question asking whether to
	/// register.
	/// </summary>
	public static string m_MSG_AUDITION_ENTER_CONFIRM_A = "<color=#ffb400>";
	public static string m_MSG_AUDITION_ENTER_CONFIRM_B = "</color>G\n登録しますか？";

    /// <summary>
    /// Confirmations for cancelling an audition registration.
    /// </summary>
    public static string m_MSG_AUDITION_EXIT = "登録をキャンセルします。\nよろしいですか？";
    public static string m_MSG_AUDITION_EXIT_2 = "現在参加中のオーディションを\nキャンセルしますか？";

    /// <summary>
    /// Prompts to choose and confirm costumes for entering, changing and live use. Some of these
    /// fields hold identical text but stay separate, so each can be reassigned on its own.
    /// </summary>
    public static string m_MSG_AUDITION_SELECT_COSTUME = "オーディションに\n参加する衣装を\n選択して下さい";
    public static string m_MSG_AUDITION_CONFIRM_COSTUME = "選択されている衣装で\nオーディションに参加しますか？";
    public static string m_MSG_AUDITION_SELECT_CHANGE_COSTUME = "着替える衣装を\n選択して下さい";
    public static string m_MSG_AUDITION_CONFIRM_CHANGE_COSTUME = "選択されている衣装に\n着替えますか？";
    public static string m_MSG_AUDITION_SELECT_LIVE_COSTUME = "着替える衣装を\n選択して下さい";
    public static string m_MSG_AUDITION_CONFIRM_LIVE_COSTUME = "選択されている衣装に\n着替えますか？";
    public static string m_MSG_AUDITION_CHANGE_COSTUME = "登録している衣装を\n変更しますか？";
    public static string m_MSG_AUDITION_CHANGED_COSTUME = "登録されている衣装を\n変更しました";
    public static string m_MSG_AUDITION_LIVE_CHANGED_COSTUME = "登録されている衣装を\n変更しました";

    /// <summary>
    /// Purchase confirmation, EVOLUTA shortfall, success, and refusal when the monthly spending cap
    /// would be exceeded.
    /// </summary>
    public static string m_MSG_BUY_CONFIRM = "購入します\nよろしいですか？";
    public static string m_MSG_BUY_NOT_ENOUGH_EVOLUTA = "EVOLUTAが足りません";
    public static string m_MSG_BUY_FAILED_NOT_ENOUGH_EVOLUTA = "購入失敗しました。\nEVOLUTAが足りません";
    public static string m_MSG_BUY_SUCCESS = "アイテムを\n購入しました";
    public static string m_MSG_BUY_OVER_PAY_LIMIT = "今月の課金額上限を超えるため\nアイテムを購入できませんでした";

    /// <summary>
    /// Ask whether to go to the shop or recover stamina when short.
    /// </summary>
    public static string m_MSG_USE_ENOUGH_ITEM = "アイテムが足りません、ショップへ移動しますか？";
    public static string m_MSG_DUNGEON_ENOUGH_STAMINA = "スタミナが足りません、回復しますか？";

    /// <summary>
    /// Maintenance notice, outdated app version, and failed install with advice to retry on a good
    /// connection.
    /// </summary>
    public static string m_MSG_IS_MAINTENANCE = "只今、メンテナンス中です";
    public static string m_MSG_IS_OLD_APP = "アプリのバージョンが古いです";
    public static string m_MSG_INSTALL_FAILED = "インストールに失敗しました\n通信環境が良い場所で\n再度インストールしてください";

    /// <summary>
    /// Offers to resume training; the second variant warns that training points cannot be earned
    /// because the audition has ended.
    /// </summary>
    public static string m_MSG_IS_AVAILABLE_RESUME = "特訓中です\n特訓を再開しますか？";
    public static string m_MSG_IS_AVAILABLE_RESUME_FINISH_AUDITION = "特訓中ですが\nオーディションが終了している為\n特訓値は獲得できません\n特訓を再開しますか？";

    /// <summary>
    /// Playback preparation started and completed.
    /// </summary>
    public static string m_MSG_CONTENTS_FILE_READY = "再生の準備を開始します";
    public static string m_MSG_CONTENTS_FILE_STANDBY = "再生の準備が完了しました";

    /// <summary>
    /// Asks whether to launch the LINE app.
    /// </summary>
    public static string m_MSG_START_LINE_APP = "LINEを起動しますか？";

    /// <summary>
    /// Shortfall messages for the three currencies.
    /// </summary>
    public static string m_MSG_ENOUGH_G = "Gが足りません";
    public static string m_MSG_ENOUGH_EVOLUTA = "EVOLUTAが足りません";
    public static string m_MSG_ENOUGH_MANGAN = "Manganが足りません";

    /// <summary>
    /// Warns that a costume is being tried on before returning home.
    /// </summary>
    public static string m_MSG_COSTUME_TRYING = "試着中の衣装がありますが\nホームへ戻りますか？";

    /// <summary>
    /// {0} takes the user ID, shown in red, followed by a warning not to share or publish it.
    /// </summary>
    public static string m_MSG_CHECK_USER_ID = "あなたのユーザーIDは <color=#ff0000ff>{0}</color> です\n\nユーザーIDを第三者へ教えたり、\n公開しないでください";

    /// <summary>
    /// Transfer-code messages; in m_MSG_INHERIT_INFO, {0} takes the code, shown in red with the
    /// same warning not to share it.
    /// </summary>
    public static string m_MSG_INHERITCODE_NOT_FOUND = "引き継ぎコードがありません\n引き継ぎコードを発行する場合は\n発行ボタンを押してください";
    public static string m_MSG_INHERIT_INFO = "あなたの引き継ぎコードは \n<color=#ff0000ff>{0}</color> です\n引継ぎコードを第三者へ教えたり、\n公開しないでください";
    public static string m_MSG_CHECK_UPDATE_INHERITCODE = "引き継ぎコードを更新しますか？";
    public static string m_MSG_CREATE_INHERITCODE = "引き継ぎコードを発行しました";
    public static string m_MSG_IS_INHERIT_FAILED = "引き継ぎに失敗しました";
    public static string m_MSG_IS_INHERIT_SUCCESS = "引き継ぎに成功しました";

    /// <summary>
    /// Friend request errors: approval expired, invalid ID, already friends, request already sent,
    /// own or other side's friend limit reached, and no matching player.
    /// </summary>
    public static string m_MSG_PASSED_FRIEND_REQUEST = "リクエストの承認有効期限が過ぎました";
    public static string m_MSG_INPUT_MY_FRIEND_CODE = "正しいフレンドIDを入力して下さい";
    public static string m_MSG_ALREADY_FRIEND = "既に対象のマネージャーとフレンドになっています";
    public static string m_MSG_ALREADY_SEND_FRIEND_REQUEST = "既にフレンドリクエストを送信済みです";
    public static string m_MSG_OVER_FRIEND_CAPACITY_FOR_ME = "フレンド登録数が上限に達している為\n登録できませんでした";
    public static string m_MSG_OVER_FRIEND_CAPACITY_FOR_FRIEND = "相手のフレンド登録数が上限に達している為\n登録できませんでした";
    public static string m_MSG_NOT_FOUND_FOR_FRIEND_CODE = "入力されたフレンドIDに一致するマネージャーが\n見つかりませんでした";

    /// <summary>
    /// Daily purchase limit for training points, reset at midnight.
    /// </summary>
    public static string m_MSG_OVER_BUY_LIMIT_FOR_CONSUMEITEM = "一日の特訓値購入制限を越えました\n回数リセットは明日０時です";

    /// <summary>
    /// Transfer success, a request to restart the app, and a red warning that EVOLUTA is not
    /// carried over to a different OS.
    /// </summary>
    public static string m_MSG_INFO_INHERIT = "引き継ぎ成功";
    public static string m_MSG_IS_INHERIT_SUCCESS_2 = "引き継ぎに成功しました\nこのアプリを再起動してください";
    public static string m_MSG_CHANGE_OS = "異なるOSへ引継ぎを行う場合、\n<color=#ff0000ff>EVOLUTAを引き継ぐことはできません</color>ので\nご注意ください";

    /// <summary>
    /// Title shown at size 50; the body below puts its notes in red at size 18, saying progress and
    /// items are kept and that data downloads again.
    /// </summary>
    public static string m_MSG_CLEAR_CACHE_TITLE = "<size=50>キャッシュクリア</size>";
    public static string m_MSG_CLEAR_CACHE = "追加ダウンロードデータのキャッシュをクリアしますか？\nキャッシュをクリアすることでゲーム中に発生している問題が\n解決することがあります\n\n<color=#ff0000ff><size=18>※この操作で進行状況や所持アイテムが消えることはありません\n※キャッシュクリア後、データの再ダウンロードが行われるため\n一時的にロード時間が長くなることがあります</size></color>";
    public static string m_MSG_CLEAR_CACHE_2 = "キャッシュをクリアしました";

    /// <summary>
    /// Asks whether to return to stage selection while objects are still being edited.
    /// </summary>
    public static string m_MSG_LIVE_EDIT_CANCEL = "変更中のオブジェクトがありますが\nステージ選択に戻りますか？";
	
	/*** Line ***/
	public static string m_MSG_LINE_MESSAGE = "{0}さんが{1}で{2}位でした！" + System.Environment.NewLine + "あなたもミス・モノクロームと一緒にスーパーアイドルを目指そう！"
												+ System.Environment.NewLine + "http://www.game-portal.example/";

	/*** Twitter ***/
    public static string m_MSG_TWITTER_MESSAGE = "【ミス･モノクローム Go!Go!スーパーアイドル】" + System.Environment.NewLine +
                                                    "色んな衣装でもっと前に出る！" + System.Environment.NewLine + "iOS:https://goo.gl/CFD1Ww" + System.Environment.NewLine + 
                                                    "Android:https://goo.gl/is8WIP" + System.Environment.NewLine + "#gogoスーパーアイドル";
    /***ニックネーム*****/
    public static string m_MSG_NICKNAME_CAN_USE = "使用可能です";
    /// <summary>
    /// Nickname checks: empty input, name taken, invalid characters, and a length of 1 to 8
    /// characters.
    /// </summary>
    public static string m_MSG_NICKNAME_INPUT = "名前を入力してください";
    public static string m_MSG_NICKNAME_USED = "既に使用されている名前です";
    public static string m_MSG_NICKNAME_INVALID = "使用不可能な文字が含まれています";
    public static string m_MSG_NICKNAME_INVALID_LENGTH = "1～8文字で入力してください";
    
	/**** Friend Message ****/
	public static string m_MSG_FRIEND_NOT_ENTRY_AUDITION = "現在オーディションに参加していません";
	/// <summary>
	/// {0} takes a value shown before a yellow "participating" label.
	/// </summary>
	public static string m_MSG_FRIEND_ENTRED_AUDITION = "{0} <color=#ffe053ff>参加中！</color>";
	
	/// <summary>
	/// Friend IDs are expected to be nine digits.
	/// </summary>
	public static string m_MSG_FRIEND_INVALID_CODE = "正しいフレンドID(数字9桁)を入力して下さい";
	public static string m_MSG_FRIEND_SENT_INVITE = "フレンド申請を送信しました";
	public static string m_MSG_FRIEND_ACCEPT_INVITE = "フレンド申請を承諾しました";
	public static string m_MSG_FRIEND_DECLINE_INVITE = "フレンド申請を断りました";
	public static string m_MSG_FRIEND_DELETE = "フレンド登録を解除しました";
	
	/// <summary>
	/// Confirmations before accepting, deleting a request, or removing a friend.
	/// </summary>
	public static string m_MSG_FRIEND_CHECK_ACCEPT_INVITE = "フレンド申請を承諾しますがよろしいですか？";
	public static string m_MSG_FRIEND_CHECK_DELETE_INVITE = "フレンド申請を削除しますがよろしいですか？";
	public static string m_MSG_FRIEND_CHECK_DELETE = "フレンドを解除しますがよろしいですか？";
	
	//*****誕生日メッセージ***/
	public static string m_MSG_BIRTH_VALID = "使用可能です";
    /// <summary>
    /// Shown when an entered birthday is not a valid date.
    /// </summary>
    public static string m_MSG_BIRTH_INVALID = "無効な日付です";

    //// 100抜き

    public static string m_MSG_RIVAL_BONUS_TEXT = "ライバル{0}人抜きボーナス";
	/// <summary>
	/// Red warning that VIP rank is too low, saying the step gacha raises it.
	/// </summary>
	public static string m_MSG_RANK_GUARD = "<color=#e00000>VIPランクが足りません！！</color>\nステップガチャを引くことで\nVIPランクを上げることが出来ます";
}
