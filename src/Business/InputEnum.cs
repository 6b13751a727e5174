/*
 * Input actions; Up starts at 1, so Down is 2 and no member equals zero.
 */
namespace Assets.Scripts.Business
{
	public enum InputEnum
	{
		Up = 1,
		Down,
		Left,
		Right,
		Submit,
		Cancel,
		key_1,
		key_2,
		key_3,
		key_4,
		key_5,
		key_6,
		key_7,
		key_8,
		key_9,
		key_0,
		key_F6,
	}
}
