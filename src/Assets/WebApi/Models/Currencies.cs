/*
 * Holds the currency id used to read coin balances from wallets.
 */
namespace Assets.WebApi.Models
{
    public class Currencies
    {
        public const string CoinsId = "coins";
    }
}
