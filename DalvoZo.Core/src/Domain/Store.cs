/*
 * Lists the app stores numbered from 1, so the default 0 matches no member.
 */
namespace DalvoZo.Core.Domain
{
    public enum Store
    {
        AppStore = 1,
        GooglePlay = 2, 
        AppGallery = 3,
    }
}
