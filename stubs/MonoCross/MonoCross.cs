// Stand-in for the MonoCross framework (navigation core), written from its callers in this repo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MonoCross.Navigation
{
	public delegate void ModelEventHandler(object model);

	public interface IMXController
	{
		Type ModelType { get; }
		object GetModel();
		string Load(Dictionary<string, string> parameters);
		IMXController ParentController { get; set; }
		void SetExtraFlags(object intent);
	}

	public abstract class MXController<T> : IMXController
	{
		public T Model { get; set; }
		public Type ModelType { get { return typeof(T); } }
		public object GetModel() { return Model; }
		// Returns the view perspective that picks the view registered for the model type.
		public abstract string Load(Dictionary<string, string> parameters);
		public virtual void Cleanup() { }
		public virtual void SetExtraFlags(object intent) { }
		// The controller behind the view that navigated here (set by the container).
		public IMXController ParentController { get; set; }
	}

	public interface IMXView
	{
		Type ModelType { get; }
		void SetModel(object model);
		void Render();
	}

	public class MXNavigation
	{
		readonly Regex regex;
		public MXNavigation(string pattern, IMXController controller)
		{
			Pattern = pattern;
			Controller = controller;
			// {Name} takes the whole text of one segment.
			string body = Regex.Escape(pattern).Replace(@"\{", "{");
			regex = new Regex("^" + Regex.Replace(body, @"{(\w+)}", m => "(?<" + m.Groups[1].Value + ">[^/]+)") + "$");
		}
		public string Pattern { get; private set; }
		public IMXController Controller { get; private set; }

		// The url's parameters when the url matches this route, else null.
		public Dictionary<string, string> Match(string url)
		{
			Match m = regex.Match(url);
			if (!m.Success) return null;
			return regex.GetGroupNames().Where(n => !char.IsDigit(n[0])).ToDictionary(n => n, n => m.Groups[n].Value);
		}
	}

	public class MXApplication
	{
		public class NavigationList : List<MXNavigation>
		{
			public void Add(string pattern, IMXController controller) { Add(new MXNavigation(pattern, controller)); }
		}

		public MXApplication()
		{
			NavigateOnLoad = "";
			NavigationMap = new NavigationList();
			OnAppLoad();
		}
		public string Title { get; set; }
		public string NavigateOnLoad { get; set; }
		public NavigationList NavigationMap { get; private set; }
		public virtual void OnAppLoad() { }
	}

	public abstract class MXContainer
	{
		public static MXContainer Instance { get; protected set; }
		public MXApplication App { get; protected set; }
		readonly Dictionary<Tuple<Type, string>, Type> views = new Dictionary<Tuple<Type, string>, Type>();

		protected MXContainer(MXApplication app) { App = app; }

		public static void AddView<TModel>(Type viewType) { AddView<TModel>(viewType, ""); }
		public static void AddView<TModel>(Type viewType, string perspective)
		{
			Instance.views[Tuple.Create(typeof(TModel), perspective ?? "")] = viewType;
		}

		public static void Navigate(IMXView fromView, string url) { Navigate(fromView, url, null); }
		public static void Navigate(IMXView fromView, string url, Dictionary<string, string> parameters)
		{
			Instance.NavigateTo(fromView, url, parameters);
		}

		protected virtual void NavigateTo(IMXView fromView, string url, Dictionary<string, string> parameters)
		{
			url = url ?? "";
			Dictionary<string, string> found = null;
			MXNavigation route = App.NavigationMap.FirstOrDefault(n => (found = n.Match(url)) != null);
			if (route == null) throw new ArgumentException("No route for url '" + url + "'");
			Dictionary<string, string> values = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
			foreach (var pair in found) values[pair.Key] = pair.Value;
			string perspective = route.Controller.Load(values) ?? "";
			Type viewType;
			if (!views.TryGetValue(Tuple.Create(route.Controller.ModelType, perspective), out viewType))
				throw new ArgumentException("No view for " + route.Controller.ModelType + " '" + perspective + "'");
			ShowView(fromView, route.Controller, viewType);
		}

		// Starts the view for the loaded controller; each platform's container does it its own way.
		protected abstract void ShowView(IMXView fromView, IMXController controller, Type viewType);
	}

	public static class MXNavigationExtensions
	{
		public static void Navigate(this IMXView view, string url) { MXContainer.Navigate(view, url); }
		public static void Navigate(this IMXView view, string url, Dictionary<string, string> parameters) { MXContainer.Navigate(view, url, parameters); }
	}
}

// Namespaces the apps name in using lines.
namespace MonoCross.Utilities { internal class NamespaceMarker { } }
namespace MonoCross { internal class NamespaceMarker { } }
