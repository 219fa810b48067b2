/*
 * Plain autocomplete result with a label, product and picture URLs and a result-search link flag,
 * raising no change notifications.
 */
namespace DalvoZo.Core.Models.Search
{
    public sealed class SearchTermAutoCompleteModel : BaseModelWithId
    {
        #region Properties

        public string Label
        {
            get; set;
        }

        public string Producturl
        {
            get; set;
        }

        public string Productpictureurl
        {
            get; set;
        }

        public bool Showlinktoresultsearch
        {
            get; set;
        }

        #endregion
    }
}
