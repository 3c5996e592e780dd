// Stand-in for MonoCross's Android container (MonoCross.Droid.MXDroidContainer), written from its callers in this repo.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using MonoCross.Navigation;

namespace MonoCross.Droid
{
	public class MXDroidContainer : MXContainer
	{
		// The last model and controller loaded for each model type; the views read them when they start.
		public static Dictionary<Type, object> ViewModels = new Dictionary<Type, object>();
		public static Dictionary<Type, object> ViewControllers = new Dictionary<Type, object>();

		public Context ApplicationContext { get; private set; }

		MXDroidContainer(MXApplication app, Context context) : base(app) { ApplicationContext = context; }

		// Each call makes a new container the current one (MainReceiver runs on every broadcast).
		public static void Initialize(MXApplication app, Context appContext)
		{
			Instance = new MXDroidContainer(app, appContext);
		}

		protected override void ShowView(IMXView fromView, IMXController controller, Type viewType)
		{
			ViewModels[controller.ModelType] = controller.GetModel();
			ViewControllers[controller.ModelType] = controller;
			object parent = null;
			var getController = fromView?.GetType().GetMethod("GetController", Type.EmptyTypes);
			if (getController != null) parent = getController.Invoke(fromView, null);
			controller.ParentController = parent as IMXController;

			var from = fromView as Activity;
			var intent = new Intent(from ?? ApplicationContext, viewType);
			if (from == null) intent.AddFlags(ActivityFlags.NewTask);
			controller.SetExtraFlags(intent);
			intent.PutExtra("fromView", fromView == null ? "" : fromView.GetType().Name);
			(from ?? ApplicationContext).StartActivity(intent);
		}
	}
}

// Namespaces the apps name in using lines.
namespace MonoCross.Droid.UILib { public class NamespaceMarker { } }
namespace MonoCross.Droid.Views { public class NamespaceMarker { } }
