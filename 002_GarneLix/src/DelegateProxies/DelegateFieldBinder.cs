/*
 * Binds each public field of a type, chosen by row number, to a delegate for the method that the
 * field's own metadata token maps to. It uses the module that the static constructor stores.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DelegateProxies
{
  internal class DelegateFieldBinder
  {
    internal static Module module;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void BindDelegateFields(int typemdt)
    {
      // Adds the TypeDef table id, so a row number of 5 becomes token 0x02000005.
      Type type = DelegateFieldBinder.module.ResolveType(33554432 + typemdt);
      foreach (FieldInfo field in type.GetFields())
      {
        // A field token 0x04000003 plus 0x06000000 gives 0x0A000003, a MemberRef row. SetValue
        // with a null target works only for static fields.
        MethodInfo methodInfo = (MethodInfo) DelegateFieldBinder.module.ResolveMethod(field.MetadataToken + 100663296);
        field.SetValue((object) null, (object) (MulticastDelegate) System.Delegate.CreateDelegate(field.FieldType, methodInfo));
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DelegateFieldBinder() => cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.UdkBUYdztGF9S();

    [MethodImpl(MethodImplOptions.NoInlining)]
    static DelegateFieldBinder()
    {
      cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.UdkBUYdztGF9S();
      DelegateFieldBinder.module = typeof (DelegateFieldBinder).Assembly.ManifestModule;
    }

    internal delegate void ObjectCallback(object o);
  }
}
