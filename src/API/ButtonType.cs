/*
 * Kinds of menu button, from menus and media items to groups, categories and first-letter menus.
 */
namespace Assets.Scripts.API
{
    public enum ButtonType
    {
        Menu,       //0
        Movie,      //1
        TVShow,     //2
        TVShowSeason,   //3
        TVShowEpisode,  //4
        CustomGroup,    //5
        Category, // 6
        Custom, // 7
        FirstLetterMenu
    }
}
