using System.Reflection;

[ assembly: Xunit.CollectionBehavior( DisableTestParallelization = true ) ]

namespace Pensiero_del_Giorno.Tests
{
	/// <summary>
	/// Reaches the forms' private fields and handlers, and the controls' protected event raisers,
	/// where the program offers no public way.
	/// </summary>
	internal static class Private
	{
		private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static T Get<T>( object target, string field )
		{
			return (T) target.GetType().GetField( field, Any ).GetValue( target );
		}

		public static void Call( object target, string method, params object[] args )
		{
			target.GetType().GetMethod( method, Any ).Invoke( target, args );
		}
	}
}
