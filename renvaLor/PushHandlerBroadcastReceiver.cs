using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.Util;
using Android.Runtime;

using PushSharp.Client;

#if MELTATOR
namespace MeltaTor
#else
namespace renvaLor
#endif
{
    /// <summary>
    /// Only senders holding the C2DM SEND permission can deliver these intents, and the categories
    /// limit them to this app's package.
    /// </summary>
    [BroadcastReceiver(Permission="com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new string[]{"com.google.android.c2dm.intent.RECEIVE"}, Categories=new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[]{"com.google.android.gcm.intent.RETRY"}, Categories=new string[] { "@PACKAGE_NAME@" })]
    [IntentFilter(new string[]{"com.google.android.c2dm.intent.REGISTRATION"}, Categories=new string[] { "@PACKAGE_NAME@" })]
    public class PushHandlerBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {

        public const string TAG = "Camorka-GCM";
        // Read once per service instance, in the PushHandlerService constructor.
        public static string[] SENDER_IDS = new string[]{"YOUR_GCM_SENDER_ID"};
        

        public PushHandlerBroadcastReceiver()
        {
        }
    }

    // Service will be started by Google
    [Service]
    public class PushHandlerService : PushHandlerServiceBase
    {
        public PushHandlerService() : base(PushHandlerBroadcastReceiver.SENDER_IDS)
        {
        }

        // Will be called when the device has been registered.
        protected override void OnRegistered(Context context, string registrationId)
        {
            Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Registered: " + registrationId);
            
            // The same call reports registration with true and unregistration with false, always
            // with the registration id.
            BLService.RegisterGcm(true,registrationId);
        }

        // Will be called when the device has been unregistered.
        protected override void OnUnRegistered(Context context, string registrationId)
        {
            Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Unregistered: " + registrationId);
            
            BLService.RegisterGcm(false, registrationId);
        }

        // Called when a cloud message has been received.
        protected override void OnMessage(Context context, Intent intent)
        {
            Log.Info(PushHandlerBroadcastReceiver.TAG, "GCM Message Received!");

            var msg = new StringBuilder();
            // Stays empty when there is no "message" extra, so the notification then shows no
            // text.
            string message = "";
            if (intent != null && intent.Extras != null)
            {
                foreach (var key in intent.Extras.KeySet())
                {
                    msg.Append(
                        key
                        + "\u0001" + intent.Extras.Get(key).ToString()
                        + "\u0002"
                        );
                    if (key == "message")
                    {
                        message = intent.Extras.Get(key).ToString();
                    }
                }
            }
            // The serialized payload goes to package-named private preferences under "last_msg".
            // Each message overwrites the one before.
            ISharedPreferences prefs = GetSharedPreferences(
                context.PackageName, FileCreationMode.Private
            );
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString("last_msg", msg.ToString());
            editor.Commit();
            Log.Info(PushHandlerBroadcastReceiver.TAG, "Message:" + msg.ToString());
            // The title is fixed and the text is the "message" extra. The whole serialized payload
            // travels to the opened activity.
            createNotification("Camorka", message, msg.ToString());
        }
        
        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Log.Warn(PushHandlerBroadcastReceiver.TAG, "Recoverable Error: " + errorId);
            // The base class decides whether to retry.
            return base.OnRecoverableError(context, errorId);
        }

        // Called when there is a fatal error (reasons for fatal error: AUTHENTICATION_FAILED, ACCOUNT_MISSING,  INVALID_SENDER, PHONE_REGISTRATION_ERROR, or SERVICE_NOT_AVAILABLE)
        protected override void OnError(Context context, string errorId)
        {
            Log.Error(PushHandlerBroadcastReceiver.TAG, "GCM Error: " + errorId);
        }
        /// <summary>
        /// Creates a notification and sets its notification intent accordingly.
        /// </summary>
        /// <param name='title'>
        /// The title of the message
        /// </param>
        /// <param name='desc'>
        /// Content of the message
        /// </param>
        /// <param name='mess'>
        /// The raw message passed to the opened activity
        /// </param>
        private void createNotification(string title, string desc, string mess)
        {
            // Instantiate the builder and set notification elements, including pending intent:
            NotificationManager nm = (NotificationManager) GetSystemService(Service.NotificationService);

            Intent intent = null;

            intent = new Intent(this, typeof(Droid.SplashActivity));
            // SplashActivity reads this extra into SessionState.NotificationMsg.
            intent.PutExtra("notification", mess);

            Notification noti = new Notification(Android.Resource.Drawable.SymActionEmail, title);
            // AutoCancel removes the notification once it is tapped.
            noti.Flags = NotificationFlags.AutoCancel;
            // Notify below always uses id 1, so a new message replaces the shown notification
            // instead of adding another.
            noti.SetLatestEventInfo(this, title, desc,
                           PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent));

            // Display the notification
            nm.Notify(1, noti);
        }

    }
}
