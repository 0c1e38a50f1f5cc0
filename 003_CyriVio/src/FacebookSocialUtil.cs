/*
 * Handles Facebook app requests, the friends list, wall posts and the player's picture, all
 * through FacebookPlatform.Instance. Outgoing invites, gifts and invitation gifts carry a small
 * JSON payload whose "rt" field holds a type code. GetAndProcessRequests fetches incoming requests
 * and sorts them by that code. Invites are answered with an invitation gift, gifts and invitation
 * gifts are queued in requestsToAccept for the player to claim, and unknown types are deleted.
 * ProcessRequest later consumes a queued request, may send a gift back, and fires OnGiftCollected
 * or OnInvitationGiftCollected. PlayerPrefs entries named "FBR-" plus a friend id limit return
 * gifts to one per calendar day by default.
 */
using UnityEngine;
using CyriVio.MultiplatformSDK;
using Facebook;
using Facebook.Unity;
using Facebook.MiniJSON;
using System;
using System.Collections.Generic;

public class FacebookSocialUtil {

	#region Request types
	/// <summary>
	/// The choice is passed through unchanged to the collection callbacks; nothing in this class
	/// branches on it.
	/// </summary>
	public enum RewardChoice { GoldRep, TimeShift };
	
	private const string invitationMessage = "Invitation";
	private const string inviteObjectId = "INVITE_OBJECT_ID";
	/// <summary>
	/// Type codes are written into each request's data under "rt" and matched again on the
	/// receiving side, so changing one stops requests already sent from being recognised.
	/// </summary>
	private const string inviteRequestType = "inv";
	
	private const string giftMessage = "Gift";
	private const string giftObjectId = "GIFT_OBJECT_ID";
	private const string giftRequestType = "gft";

	private const string invitationGiftMessage = "Gift for invitation";
	private const string invitationGiftObjectId = "INVITATION_GIFT_OBJECT_ID";
	private const string invitationGiftRequestType = "igf";

	public const int delayBetweenInvitesInDays = 30;
	#endregion

	#region Keys, misc constants
	private const string dataRequestType = "rt";
	private const string playerPrefKeyPrefix = "FBR-";
	#endregion
	
	#region Static fields
	/// <summary>
	/// Holds the last friends page fetched by GetFriends and is valid only together with
	/// chachedFriendsPage.
	/// </summary>
	public static FacebookPlatform.FriendsData chachedFriends;
	/// <summary>
	/// Cache key of the stored page, in the form "cursor|count".
	/// </summary>
	private static string chachedFriendsPage;

	/// <summary>
	/// Gift and invitation-gift requests waiting for the player. AddRequestToAccept adds them with
	/// no duplicate ids, and RemoveWaitingRequest takes them out.
	/// </summary>
	public static List<FacebookPlatform.RequestData> requestsToAccept = new List<FacebookPlatform.RequestData>();
	
	/// <summary>
	/// Receives the sender's id when a return gift was sent, otherwise null, plus the player's
	/// reward choice.
	/// </summary>
	public static Action<string, RewardChoice> OnGiftCollected;
	public static Action<string, RewardChoice> OnInvitationGiftCollected;

	public static string FBID = string.Empty;
	public static int playerId = 0;

//Фотка из фейсбука
	public static Sprite picture;
	
//Имя чела
	public static string UserName {
		get { return PlatformConnector.FullName; }
	}
	
	public static string Locale {
		get { return PlatformConnector.FullLocale; }
	}
	#endregion

	#region Methods - Requests
//Нужно ли что-то делать?
//Клиентская проверка по последней дате - если нет даты (UnityEngine.PlayerPrefs) - то можно
	public static bool CanSendRequest(string id, int daysDifference = 1) {
		// If there is no stored date, the friend has never been sent a request, so sending is
		// allowed.
		string key = playerPrefKeyPrefix + id;
		
		if(!PlayerPrefs.HasKey(key))
			return true;
		
		// The stored value is the DateTime.ToBinary string written by SaveSendRequestDate; a
		// non-numeric value makes Convert.ToInt64 throw.
		long binary = Convert.ToInt64(PlayerPrefs.GetString(key));
		DateTime lastSendDate = DateTime.FromBinary(binary);

//Возвращает true, если дата подходит
//Иначе false
		bool canSendRequest = lastSendDate.Date.AddDays(daysDifference) <= DateTime.Now.Date;
		
		if(canSendRequest)
			PlayerPrefs.DeleteKey(key);
		
		return canSendRequest;	
	}

	public static void SaveSendRequestDate(string id) {
		PlayerPrefs.SetString(playerPrefKeyPrefix + id, DateTime.Now.ToBinary().ToString());
	}
		
//Отправляет клиенту Request - что пользователь получил доступ к какому-то подарку
	public static void SendInvitation(List<string> ids, FacebookPlatform.SendAppRequestDelegate callback)
	{
		SendRequest(ids, invitationMessage, inviteRequestType, inviteObjectId, callback);
	}
	public static void SendGift(List<string> ids, FacebookPlatform.SendAppRequestDelegate callback)
	{
		SendRequest(ids, giftMessage, giftRequestType, giftObjectId, callback);
	}
	public static void SendInvitationGift(List<string> ids, FacebookPlatform.SendAppRequestDelegate callback)
	{
		SendRequest(ids, invitationGiftMessage, invitationGiftRequestType, invitationGiftObjectId, callback);
	}
//Бинды [Facebook]
	private static void SendRequest(List<string> ids, string message, string requestType, string giftId, FacebookPlatform.SendAppRequestDelegate callback)
	{
		// The payload becomes {"rt":"gft"} for a gift, for example, which is the field
		// GetAndProcessRequests reads back.
		Dictionary<string, string> dict = new Dictionary<string, string> { { dataRequestType, requestType} };

		FacebookPlatform.Instance.SendAppRequest(string.Empty, message, giftId, ids, Json.Serialize(dict), callback);
	}
	
//Работает со всеми requests - обработка входящих реквестов
	public static void GetAndProcessRequests(Action callback)
	{
		FacebookPlatform.Instance.GetAppRequestsWithData(delegate(List<FacebookPlatform.RequestData> requests)
		{
			// On a null list the method returns early, and callback is never invoked.
			if (requests == null)
				return;
			
			List<string> removeRequests = new List<string>();
			List<FacebookPlatform.RequestData> sendInvitationGifts = new List<FacebookPlatform.RequestData>();

//Для каждого переданного подарка
			for (int i = 0; i < requests.Count; i++) {

				// Requests without an "rt" entry are neither queued nor deleted, so they stay on
				// the server.
				if (requests[i].Data.ContainsKey(dataRequestType)) {
					string requestType = requests[i].Data[dataRequestType];

//Пользователю передали инвайт
					if (requestType == inviteRequestType) {
						sendInvitationGifts.Add(requests[i]);
					}
//Подарок за инвайт
					else if (requestType == invitationGiftRequestType) {
						AddRequestToAccept(requests[i]);
					} 
//Какой-то подгон, чтобы друзья дарили монетки
					else if (requestType == giftRequestType) {
						AddRequestToAccept(requests[i]);
					}
					else {
						removeRequests.Add(requests[i].Id);
					}
				}
			}

	#region Send Invitation reward

//Если есть инвайты - отправить подарок за инвайт
			if (sendInvitationGifts.Count > 0) {
				// A friend who sent several invites appears here once per invite.
				List<string> ids = new List<string>();
				for (int i = 0; i < sendInvitationGifts.Count; i++) {
					ids.Add(sendInvitationGifts[i].FromId);
				}
				
				// toIds is the recipient list the platform reports. Every invite from one of those
				// senders is deleted, and invites from senders not in the list stay on the server
				// to be answered on a later run.
				SendInvitationGift(ids, delegate(string req, List<string> toIds)
				{
					List<string> removedIds = new List<string>();

					for (int i = 0; i < toIds.Count; i++) {
						// Iterating backwards keeps RemoveAt from shifting entries that have not
						// been checked yet.
						for (int j = sendInvitationGifts.Count - 1; j >= 0; j--) {
							if (sendInvitationGifts[j].FromId == toIds[i]) {
								removedIds.Add(sendInvitationGifts[j].Id);
								sendInvitationGifts.RemoveAt(j);
							}
						}
					}
					
					FacebookPlatform.Instance.DeleteAppRequests(removedIds);
				});
			}
	#endregion

//Удаляет ненужные requests из хранилища Facebook
			FacebookPlatform.Instance.DeleteAppRequests(removeRequests);

			if (callback != null)
				callback();
		});
	}
    

	private static void AddRequestToAccept(FacebookPlatform.RequestData request)
	{
		// The duplicate check is by Id, so repeated fetches of the same request neither add it
		// twice nor schedule a second notification.
		for (int i = 0; i < requestsToAccept.Count; i++) {
			if (requestsToAccept[i].Id == request.Id)
				return;
		}

		IndependetSingletonBehaviour<PushWooshManager>.instance.CreateLocalNotificationForGift();
		requestsToAccept.Add(request);
	}

//Метод - Консумирование реквеста. Выдача подарка после удаления реквеста
	public static void ProcessRequest(FacebookPlatform.RequestData request, RewardChoice choice)
	{
		// Queued requests always carry "rt" because only tagged requests reach AddRequestToAccept.
		string requestType = request.Data[dataRequestType];

		if (requestType == invitationGiftRequestType) {
			RemoveWaitingRequest(request, choice, OnInvitationGiftCollected);
		}
		else if (requestType == giftRequestType) {
			
			// The return gift uses the default one-day spacing. Consumption waits for the send
			// callback, so if the send never completes the request stays queued.
			if (CanSendRequest(request.FromId)) {
				SendGift(new List<string>{request.FromId}, delegate(string req, List<string> ids) {
					SaveSendRequestDate(request.FromId);
					RemoveWaitingRequest(request, choice, OnGiftCollected, true);
				});
			} else {
				RemoveWaitingRequest(request, choice, OnGiftCollected);
			}
		}
	}

//Консумирует реквест
	private static void RemoveWaitingRequest(FacebookPlatform.RequestData request, RewardChoice choice, Action<string, RewardChoice> callback, bool giftSend = false)
	{
		// The request is deleted on the server before the local list and the callback are updated.
		FacebookPlatform.Instance.DeleteAppRequests(new List<string>{request.Id});
		requestsToAccept.Remove(request);
		if(callback != null)
			callback(giftSend ? request.FromId : null, choice);
	}
	#endregion

	#region Methods - Facebook public Methods

	public static void SentScreenshot(string message, Texture2D image, Action<bool> callback) {
		// Success requires a non-null result that was not cancelled and has an empty error.
		FacebookPlatform.Instance.PostImageOnWall(message, image, (result) => callback((result != null && !result.Cancelled && string.IsNullOrEmpty(result.Error))));
	}


//Список друзей
    public static void GetFriends(string cursor, int count, FacebookPlatform.GetFriendsListDelegate callback)
	{
		// For example, cursor "abc" and count 25 give "abc|25". Only one page is cached, and
		// fetching a different page replaces it.
		string page = cursor + "|" + count;
		if(chachedFriends != null && chachedFriendsPage == page) {
			callback(chachedFriends);
		} else {

//Обратка + кеш возвратного значения
			FacebookPlatform.Instance.GetFriendsList(cursor, count, delegate(FacebookPlatform.FriendsData friends)
			{
				chachedFriends = friends;
				chachedFriendsPage = page;
				callback(friends);
			});
		}
	}

//Подключился ли Пользователь к Фейсбуку [bool]
	public static bool IsLoggedIn()
	{
		return FacebookPlatform.Instance.IsConnected;
	}

//Загрузка фотки игрока
	public static void DownloadPicture()
	{
		// Download progress is ignored. On failure the previous picture is kept; on success the
		// sprite uses the centre as pivot and 100 pixels per unit.
		SingletonBehaviour<PHPBinding>.instance.DownloadPicture(PlatformConnector.PictureURL, (value) => { }, (success, texture) =>
		{
			if (success)
			{
				picture = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
			}
		});
	}
	#endregion
}
