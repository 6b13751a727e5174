/*
 * How a sprite buffer evicts entries: random, FIFO or LIFO.
 */
namespace Assets.Scripts.Helpers.ImageHelpers
{
	public enum SpriteBufferRemoveStrategy
	{
		RandomRemove,
        FIFO,
        LIFO
    }
}
