/*
 * Defines a two-member enumeration whose values are Computer and Local.
 */
namespace MyGraphics
{
	public enum BKType
	{
		/// <summary>
		/// Value zero, so this is the default for unassigned fields.
		/// </summary>
		Computer,
		Local
	}
}
