/*
 * Internal sort orders: by position, or by name, aired date, duration, rating or added date, each
 * ascending or descending.
 */
namespace Assets.Scripts.Business
{
    internal enum SortMethods
    {
        ByPosition,
        ByNameASC,
        ByNameDESC,
        ByAiredASC,
        ByAiredDESC,
        ByDurationASC,
        ByDurationDESC,
        ByRatingASC,
        ByRatingDESC,
        ByAddDateASC,
        ByAddDateDESC
    }
}
