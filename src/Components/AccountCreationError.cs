/*
 * Validation failures when creating an account: empty, too short or too long names, email,
 * password, mismatch and ClufUnchecked.
 */
namespace Assets.Scripts.Components
{
	public enum AccountCreationError
	{
		FirstNameEmpty,
		FirstNameTooShort,
		FirstNameTooLong,
		LastNameEmpty,
		LastNameTooShort,
		LastNameTooLong,
		EmailEmpty,
		EmailWrongFormat,
		PasswordEmpty,
		PasswordTooShort,
		PasswordMismatch,
		ClufUnchecked
	};
}
