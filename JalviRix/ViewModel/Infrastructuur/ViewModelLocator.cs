using CommonServiceLocator;

using JalviRix.Design;
using JalviRix.ViewModel.Main;
using JalviRix.ViewModel.ProductPagina;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

using System.Runtime.CompilerServices;

namespace JalviRix.ViewModel.Infrastructuur
{
	/// <summary>
	/// This class contains static references to all the view models in the
	/// application and provides an entry point for the bindings.
	/// <para>
	/// See http://www.mvvmlight.net
	/// </para>
	/// </summary>
	public class ViewModelLocator
	{
		#region ViewModels
		public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();
		public ProductPaginaViewModel ProductPagina => ServiceLocator.Current.GetInstance<ProductPaginaViewModel>();
		public TestWindowViewModel TestViewModel => ServiceLocator.Current.GetInstance<TestWindowViewModel>();
		#endregion

		/// <summary>
		/// Runs once before first use; registration must precede any property access, since the
		/// properties resolve from SimpleIoc.
		/// </summary>
		static ViewModelLocator()
        {
			ServiceLocatorProvider serviceLocatorProvider = () => SimpleIoc.Default;
			ServiceLocator.SetLocatorProvider(serviceLocatorProvider);

			// The designer gets its own data service so views render without runtime data.
			if (ViewModelBase.IsInDesignModeStatic)
				SimpleIoc.Default.Register<IDataService, JalviRix.Design.DesignDataService>();
			else 
				SimpleIoc.Default.Register<IDataService, DataService>();

			// SimpleIoc returns the same instance on each lookup, so every binding shares one view
			// model.
			SimpleIoc.Default.Register<MainViewModel>();
			SimpleIoc.Default.Register<ProductPaginaViewModel>();
			SimpleIoc.Default.Register<TestWindowViewModel>();
		}

		public static void Cleanup()
        {           
        }
    }
}
