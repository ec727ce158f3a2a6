// Stands in for the Smart Localization asset: the game only names its namespace in usings.
namespace SmartLocalization
{
	internal static class NamespacePlaceholder
	{
	}
}
