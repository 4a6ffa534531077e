/*
 * Holds the Initialize hook that DelegateBinder's constructors and NumericLogic's constructor
 * call; its body is empty, so each call returns at once.
 */
#pragma warning disable SA1649 // File name should match first type name
#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable CC0029 // Don't use Finalizer.
#pragma warning disable CC0053 // Don't use check with not like if (!(IsVisible))
using System.Runtime.CompilerServices;

namespace RuntimeInit
{
	class ModuleInitializer
	{
		private static bool initialized;
		internal static void Initialize()
		{
		}
	}
}
