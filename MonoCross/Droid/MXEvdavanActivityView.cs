using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Generic;
using MonoCross;
using MonoCross.Navigation;

using Android;
using Android.OS;
using Android.App;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using Android.Content;



using Java.IO;

using Android.Graphics.Drawables;
#if MELTATOR
using MeltaTor.Droid;
using MeltaTor;
using MeltaTor.Droid.UILib;
#else
using renvaLor.Droid;
#endif

using Android.Webkit;

namespace MonoCross.Droid
{
    /// <summary>
    /// Android Skinned Activity View
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="C"></typeparam>
    public abstract class MXEvdavanActivityView<T, C> : Activity, IMXView
    {
        public abstract void Render();

        protected MXEvdavanActivityView() { }
        protected MXEvdavanActivityView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Called on Initial page load, will attempt to load the initial page a default model and controller.
        /// </summary>
        /// <param name="bundle"></param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
#if MELTATOR
            MeltaTor.BLService.AssertLogin();
#else
            renvaLor.BLService.AssertLogin(PackageManager.GetPackageInfo(PackageName, 0).VersionName);
#endif

            // typeof(T) is the key for both container lookups and for the navigation map search.
            Type modelType = typeof(T);

            // first we check to see if there is a model and controller already instantiated for this View
            if (MXDroidContainer.ViewModels.ContainsKey(modelType) && MXDroidContainer.ViewControllers.ContainsKey(modelType))
            {
                SetModel(MXDroidContainer.ViewModels[modelType]);
                SetController(MXDroidContainer.ViewControllers[modelType]);
            }
            else
            {
                // we've got nothing so we actually have to look at the navigation map to 
                // initialize a model and controller.
                MXNavigation item = MXContainer.Instance.App.NavigationMap.FirstOrDefault(layer => layer.Controller.ModelType == modelType);
                // A view whose model type has no entry in the navigation map cannot be created.
                if(item == null) 
                {
                    throw new ApplicationException("The navigation map does not contain any controllers for type " + modelType);
                }
                else
                {
                    // The controller is loaded with no parameters before its model is read, so
                    // GetModel returns the freshly loaded data.
                    item.Controller.Load(new Dictionary<string, string>());
                    SetModel(item.Controller.GetModel());
                    SetController(item.Controller);
                }
            }

            // Render runs last, after Model and Controller are set.
            this.Render();
        }

        public T Model { get; set; }

        public Type ModelType { get { return typeof(T); } }

        // IMXView
        public void SetModel(object model) { Model = (T)model; }

        /// <summary>
        /// Throws InvalidCastException if the controller is not of type C.
        /// </summary>
        public virtual void SetController(object controller)
        { 
            Controller= (C)controller; 
        }

        public virtual object GetController() { return Controller; }

        public Type ControllerType { get { return typeof(C); } }

        public virtual C Controller { get; set; }

        public override void OnLowMemory()
        {
           base.OnLowMemory();
           System.Console.WriteLine("LOW MEMORY DETETCED!!!!");
           Helper.RetireOldCacheItems(true, null);
        }
    }
}
