/*
 * Base for reusable content views: resolves the view model from the container and sets it as
 * BindingContext, but adds no bottom padding and runs no initialization on appearance.
 */
using DalvoZo.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DalvoZo.Core.Infrastructure.DependencyInjection;

namespace DalvoZo.Core.Views
{
    public abstract class BaseContentView<T> : ContentView where T : BaseViewModel
    {
        protected BaseContentView() 
        {
            T viewModel;
            using (Container.BeginLifetimeScope())
            {
                viewModel = Resolve<T>();
            }

            this.BindingContext = viewModel;

            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
