// Stand-in for PushSharp.Client (the GCM client library). Registration gives an id made here and announces it to the
// app's receiver as GCM would; a push arrives only as an intent broadcast to the app (the device's `broadcast`
// command, action com.google.android.c2dm.intent.RECEIVE, extras = the message fields).
using System;
using Android.App;
using Android.Content;

namespace PushSharp.Client
{
	public static class PushClient
	{
		public const string IntentFromGcmRegistrationCallback = "com.google.android.c2dm.intent.REGISTRATION";
		public const string IntentFromGcmMessage = "com.google.android.c2dm.intent.RECEIVE";

		// The id is made once per app data folder and kept in the app's preferences, as GCM keeps one per install.
		public static void Register(Context context, params string[] senderIds)
		{
			ISharedPreferences prefs = context.GetSharedPreferences("pushsharp-client", FileCreationMode.Private);
			string id = prefs.GetString("registration_id", "");
			if (id == "")
			{
				id = "gcm-" + Guid.NewGuid().ToString("N");
				ISharedPreferencesEditor editor = prefs.Edit();
				editor.PutString("registration_id", id);
				editor.Commit();
			}
			Intent intent = new Intent(IntentFromGcmRegistrationCallback);
			intent.PutExtra("registration_id", id);
			context.SendBroadcast(intent);
		}
	}

	// Hands each GCM intent to the app's service.
	public class PushHandlerBroadcastReceiverBase<TService> : BroadcastReceiver where TService : PushHandlerServiceBase
	{
		public override void OnReceive(Context context, Intent intent)
		{
			Intent service = new Intent(intent);
			service.SetClass(context, typeof(TService));
			context.StartService(service);
		}
	}

	public abstract class PushHandlerServiceBase : Service
	{
		public string[] SenderIds { get; private set; }

		protected PushHandlerServiceBase(params string[] senderIds) { SenderIds = senderIds; }

		protected abstract void OnRegistered(Context context, string registrationId);
		protected abstract void OnUnRegistered(Context context, string registrationId);
		protected abstract void OnMessage(Context context, Intent intent);
		protected abstract void OnError(Context context, string errorId);
		// True: the error passes and the library tries again later.
		protected virtual bool OnRecoverableError(Context context, string errorId) { return true; }

		public override Android.OS.IBinder OnBind(Intent intent) { return null; }

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			if (intent.Action == PushClient.IntentFromGcmMessage)
				OnMessage(this, intent);
			else if (intent.Action == PushClient.IntentFromGcmRegistrationCallback)
			{
				string error = intent.GetStringExtra("error");
				if (!string.IsNullOrEmpty(error))
				{
					if (error != "SERVICE_NOT_AVAILABLE" || !OnRecoverableError(this, error)) OnError(this, error);
				}
				else if (intent.GetStringExtra("unregistered") != null)
					OnUnRegistered(this, intent.GetStringExtra("unregistered"));
				else
					OnRegistered(this, intent.GetStringExtra("registration_id"));
			}
			StopSelf();
			return StartCommandResult.NotSticky;
		}
	}
}
