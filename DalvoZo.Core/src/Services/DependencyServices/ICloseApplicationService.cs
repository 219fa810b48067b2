/*
 * A single call, CloseApplication, that ends the running app.
 */
namespace DalvoZo.Core.Services.DependencyServices
{
    public interface ICloseApplicationService
    {
        void CloseApplication();
    }
}
