/*
 * Stores bool option values as "True"/"False" text; any other stored text makes parsing throw.
 */
namespace Cyravex.Talnedor.Base.UserSelection.Engine.Model
{
	public class UserSelectionConfiguratorOptionalBool : UserSelectionConfiguratorOptionalValue<bool>
	{
		protected override string CreateStorageFormat(bool value)
		{
			return value.ToString();
		}

		protected override bool ParseStorageFormat(string value)
		{
		    return bool.Parse(value);
		}
	}
}
