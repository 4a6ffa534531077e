/*
 * Fills static delegate fields from metadata tokens: BindDelegates resolves a type from typemdt
 * plus an offset, then binds each public field to a method resolved from that field's token plus
 * another offset.
 */
#pragma warning disable CC0053 // Don't use check with not like if (!(IsVisible))
#pragma warning disable CC0029 // Don't use Finalizer.
#pragma warning disable SA1649 // File name should match first type name
#pragma warning disable SA1402 // File may only contain a single class
using System;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace RuntimeBinding
{
	class DelegateBinder
	{
		internal static Module manifestModule;

		static DelegateBinder()
		{
			RuntimeInit.ModuleInitializer.Initialize();
			manifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
		}

		public DelegateBinder()
		{
			RuntimeInit.ModuleInitializer.Initialize();
		}

		internal static void BindDelegates(int typemdt)
		{
			Type type = manifestModule.ResolveType(33554432 + typemdt);
			MethodInfo method;
			foreach (FieldInfo field in type.GetFields())
			{
				method = (MethodInfo)manifestModule.ResolveMethod(field.MetadataToken + 100663296);
				// The resolved type serves as the delegate type, and fields are set with a null
				// target, so they must be static.
				field.SetValue(null, Delegate.CreateDelegate(type, method));
			}
		}

		internal delegate void ObjectHandler(object o);
	}
}
