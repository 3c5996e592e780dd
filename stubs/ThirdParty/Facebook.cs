// Stand-in for the Facebook Android SDK 3.x (Com.Facebook*): a plain sign-in service shown on the device.
// Sign-in asks for the Facebook account name and gives the access token "fbtoken:<name>", which the server
// stand-in takes as that Facebook account. Wall posts and app requests are confirmed on the device and go nowhere.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Com.Facebook
{
	public class FacebookException : Exception
	{
	}

	public enum AccessTokenSource { None, FacebookApplicationNative, FacebookApplicationWeb, WebView }

	public class AccessToken
	{
		public string Token { get; private set; }
		public Java.Util.Date Expires { get; private set; }
		public IList<string> Permissions { get; private set; }

		/// <summary>
		/// The expiry and permissions are kept, but lastRefreshTime and accessTokenSource are
		/// dropped; the SDK's AccessToken keeps both as its last refresh time and its source.
		/// </summary>
		public static AccessToken CreateFromExistingAccessToken(string accessToken, Java.Util.Date expirationTime, Java.Util.Date lastRefreshTime, AccessTokenSource accessTokenSource, IList<string> permissions)
		{
			return new AccessToken { Token = accessToken, Expires = expirationTime, Permissions = new List<string>(permissions ?? new string[0]) };
		}
	}

	public class Session
	{
		public static Session ActiveSession { get; private set; }

		public string ApplicationId { get; private set; }
		public bool IsOpened { get; private set; }
		public IList<string> Permissions { get; private set; }
		public string AccessToken { get; private set; }

		internal Session(string applicationId, string token, IList<string> permissions)
		{
			ApplicationId = applicationId;
			Open(token, permissions);
		}

		internal void Open(string token, IList<string> permissions)
		{
			AccessToken = token;
			Permissions = new List<string>(permissions ?? new string[0]);
			IsOpened = !string.IsNullOrEmpty(token);
			if (IsOpened) ActiveSession = this;
		}

		/// <summary>
		/// The callback is never called here, whereas the SDK reports the opened session to the
		/// status callback it is given.
		/// </summary>
		public void Open(Com.Facebook.AccessToken accessToken, object callback)
		{
			Open(accessToken.Token, accessToken.Permissions);
		}

		public void CloseAndClearTokenInformation()
		{
			IsOpened = false;
			AccessToken = null;
			Permissions = new List<string>();
			if (ActiveSession == this) ActiveSession = null;
		}

		public class Builder
		{
			string applicationId;
			public Builder(Context context) { }
			public Builder SetApplicationId(string id) { applicationId = id; return this; }
			public Session Build() { return new Session(applicationId, null, null); }
		}
	}
}

namespace Com.Facebook.Widget
{
	public class WebDialog
	{
		public interface IOnCompleteListener
		{
			void OnComplete(Bundle values, Com.Facebook.FacebookException error);
		}

		readonly Context context;
		readonly Bundle parameters;
		public IOnCompleteListener OnCompleteListener { get; set; }

		WebDialog(Context context, Bundle parameters) { this.context = context; this.parameters = parameters; }

		// Answers the request id and the recipients as to[0], to[1], ...; cancel answers values without a request id.
		// Without "to", Facebook lets the user pick the friends: here they are typed, comma-separated.
		public void Show()
		{
			string to = parameters.GetString("to") ?? "";
			EditText friends = new EditText(context) { Hint = "Facebook friends" };
			AlertDialog.Builder dialog = new AlertDialog.Builder(context)
				.SetTitle("Facebook")
				.SetMessage("Send a request to " + to + ": " + parameters.GetString("message"));
			if (to == "") dialog.SetView(friends);
			dialog.SetPositiveButton("Send", (s, e) =>
				{
					if (to == "") to = friends.Text;
					Bundle values = new Bundle();
					values.PutString("request", Guid.NewGuid().ToString("N"));
					string[] ids = to.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < ids.Length; i++) values.PutString("to[" + i + "]", ids[i].Trim());
					if (OnCompleteListener != null) OnCompleteListener.OnComplete(values, null);
				})
				.SetNegativeButton("Cancel", (s, e) =>
				{
					if (OnCompleteListener != null) OnCompleteListener.OnComplete(new Bundle(), null);
				})
				.Show();
		}

		public abstract class BuilderBase
		{
			public abstract WebDialog Build();
		}

		public class RequestsDialogBuilder : BuilderBase
		{
			readonly Context context;
			readonly Bundle parameters;
			public RequestsDialogBuilder(Context context, Com.Facebook.Session session, Bundle parameters)
			{
				this.context = context;
				this.parameters = parameters;
			}
			public override WebDialog Build() { return new WebDialog(context, parameters); }
		}
	}
}

namespace Com.Facebook.Android
{
	public class FacebookError : Exception
	{
		public FacebookError(string message) : base(message) { }
	}

	public class DialogError : Exception
	{
		public DialogError(string message) : base(message) { }
	}

	public class Facebook
	{
		public interface IDialogListener
		{
			void OnComplete(Bundle values);
			void OnFacebookError(FacebookError error);
			void OnError(DialogError error);
			void OnCancel();
		}

		public const string TokenPrefix = "fbtoken:";

		readonly string appId;
		public Com.Facebook.Session Session { get; private set; }
		// Milliseconds since 1970 (UTC); 0 = no token.
		public long AccessExpires { get; set; }

		public Facebook(string appId) { this.appId = appId; }

		public string AccessToken
		{
			get { return Session == null ? null : Session.AccessToken; }
			set
			{
				if (Session == null) Session = new Com.Facebook.Session(appId, value, null);
				else Session.Open(value, Session.Permissions);
			}
		}

		// Asks on the device for the account to sign in with.
		public void Authorize(Activity activity, string[] permissions, IDialogListener listener)
		{
			EditText account = new EditText(activity) { Hint = "Facebook account" };
			new AlertDialog.Builder(activity)
				.SetTitle("Log in to Facebook")
				.SetView(account)
				.SetPositiveButton("Log in", (s, e) =>
				{
					string name = account.Text.Trim();
					if (name == "") { listener.OnError(new DialogError("No account given")); return; }
					Session = new Com.Facebook.Session(appId, TokenPrefix + name, permissions);
					AccessExpires = (long)(DateTime.UtcNow.AddDays(60) - new DateTime(1970, 1, 1)).TotalMilliseconds;
					listener.OnComplete(new Bundle());
				})
				.SetNegativeButton("Cancel", (s, e) => listener.OnCancel())
				.Show();
		}

		// Sign-in answers its listener at once (no sign-in activity is started), so no result comes here.
		public void AuthorizeCallback(int requestCode, int resultCode, Intent data) { }

		// A "feed" dialog: the post is confirmed on the device.
		public void Dialog(Context context, string action, Bundle parameters, IDialogListener listener)
		{
			new AlertDialog.Builder(context)
				.SetTitle("Facebook " + action)
				.SetMessage(parameters.GetString("name") + "\n" + parameters.GetString("caption") + "\n" + parameters.GetString("link"))
				.SetPositiveButton("Share", (s, e) =>
				{
					Bundle values = new Bundle();
					values.PutString("post_id", Guid.NewGuid().ToString("N"));
					listener.OnComplete(values);
				})
				.SetNegativeButton("Cancel", (s, e) => listener.OnCancel())
				.Show();
		}
	}

	public class AsyncFacebookRunner
	{
		/// <summary>
		/// The Facebook object is dropped and this runner has no request methods, unlike the SDK's
		/// runner, which sends Graph requests through that object in the background.
		/// </summary>
		public AsyncFacebookRunner(Facebook facebook) { }
	}
}
