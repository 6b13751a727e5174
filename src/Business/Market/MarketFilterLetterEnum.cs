/*
 * Letter filters for the market list, with All first and so the default.
 */
namespace Assets.Scripts.Business.Market
{
    public enum MarketFilterLetterEnum
    {
        All,
        /// <summary>
        /// A is 1, since All takes zero.
        /// </summary>
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,
        Z
    }
}
