using System.Collections.Generic;
using MonoCross.Navigation;
using System;

namespace MonoCross.Droid
{
    /// <summary>
    /// Base dialog activity that binds a view to its model and controller, both looked up by the
    /// model type T.
    /// </summary>
    public abstract class MXEvdavanDialogActivityView<T, C> : Android.Dialog.DialogActivity, IMXView
    {
        ModelEventHandler modelChanged;
        public abstract void Render();

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
			
			// The login check runs before the model lookup, so the rest of OnCreate only runs once
			// it has passed.
#if MELTATOR
			MeltaTor.BLService.AssertLogin();
#else
			renvaLor.BLService.AssertLogin(PackageManager.GetPackageInfo(PackageName, 0).VersionName);
#endif

            // Both lookups use typeof(T) as the key, so a model and its controller must be
            // registered under the model type. A missing key throws.
            Model = (T)MXDroidContainer.ViewModels[typeof(T)];
            Controller = (C)MXDroidContainer.ViewControllers[typeof(T)];

            // Render runs only after Model and Controller are set, so overrides can rely on both.
            Render();
        }

        public T Model { get; set; }
        public Type ModelType { get { return typeof(T); } }
        public void SetModel(object model) { this.Model = (T)model; }
        public event ModelEventHandler ViewModelChanged {
            add {
                ModelEventHandler handler= modelChanged;
                ModelEventHandler prev;
                // Lock-free add: the loop retries until no other thread has replaced the delegate
                // between the read and the swap.
                do {
                    prev= handler;
                    ModelEventHandler next = (ModelEventHandler)Delegate.Combine(prev, value);
                    handler= System.Threading.Interlocked.CompareExchange(ref modelChanged, next, prev);
                } while (handler!= prev);
            }
            remove {
                ModelEventHandler handler= modelChanged;
                ModelEventHandler prev;
                // Same retry loop as add. Removing a handler that is not attached leaves the list
                // as it was.
                do {
                    prev= handler;
                    ModelEventHandler next = (ModelEventHandler)Delegate.Remove(prev, value);
                    handler= System.Threading.Interlocked.CompareExchange(ref modelChanged, next, prev);
                } while (handler!= prev);
            }
        }
        public virtual void OnViewModelChanged(object model) { }
        public void NotifyModelChanged() {
            // Passes the current Model to the handlers. Nothing is raised when no handler is
            // attached.
            if (modelChanged!= null) modelChanged(Model);
        }

        public virtual void SetController(object controller) { this.Controller = (C)controller; }
        public virtual object GetController() { return Controller; }
        public Type ControllerType { get { return typeof(C); } }

        public virtual C Controller { get; set; }

        public override void OnLowMemory ()
        {
            base.OnLowMemory ();
            Console.WriteLine("LOW MEMORY DETETCED!!!!");

            // Frees cached items on a system low-memory signal.
#if MELTATOR
            MeltaTor.Droid.Helper.RetireOldCacheItems(true, null);
#else
            renvaLor.Droid.Helper.RetireOldCacheItems(true, null);
#endif
        }
    }
}
