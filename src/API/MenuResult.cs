/*
 * Reply to MenuRequest: an ErrorCode and the converted Menu.
 */
namespace Assets.Scripts.API
{
    public class MenuResult
    {
        public ErrorCode ErrorCode { get; set; }

        public Menu Menu { get; set; }
    }
}
