/*
 * Supplies System.Text.Json naming policies: a camel-case entry that forwards to the built-in
 * policy, and a snake-case one that prefixes each upper-case letter after the first with '_' and
 * then lower-cases the whole name.
 */
using System.Linq;
using System.Text.Json;

namespace DalvoZo.Core.ApiClient.Utilities
{
    public abstract class CustomJsonNamingPolicy : JsonNamingPolicy
    {
        #region Properties

        /// <summary>
        /// Gets snake case naming policy instance.
        /// </summary>
        public static JsonNamingPolicy SnakeCase { get; } = new JsonSnakeCaseNamingPolicy();

        public static JsonNamingPolicy CamelCase => JsonNamingPolicy.CamelCase;

        #endregion Properties
    }

    internal sealed class JsonSnakeCaseNamingPolicy : JsonNamingPolicy
    {
        #region Methods

        public override string ConvertName(string name)
        {
            // 'ProductId' gives 'product_id'. Each capital is split on its own, so 'HTMLBody'
            // gives 'h_t_m_l_body'.
            return string.Concat(name.Select((character, index) =>
                index > 0 && char.IsUpper(character)
                    ? $"_{character}"
                    : character.ToString())
            ).ToLower();
        }

        #endregion Methods
    }
}
