/*
 * Fills the static non-public fields of a type, found by metadata token in the first module of the
 * executing assembly, with delegates that call a constructor named by another token. A
 * DynamicMethod is emitted for each field. Its first argument is a by-ref to the constructor's
 * declaring type, followed by the constructor's own parameters, and it forwards every argument to
 * the constructor before returning.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Holders
{
    class DelegateBinder
    {
        private static readonly ModuleHandle moduleHandle;

        static DelegateBinder()
        {
            if (Type.GetTypeFromHandle(MulticastDelegateHandleHolder.GetMulticastDelegateHandle()) != null)
            {
                moduleHandle = Assembly.GetExecutingAssembly().GetModules()[0].ModuleHandle;
            }
        }
        public static void BindStaticDelegates(int typeToken, int methodToken, int declaringTypeToken)
        {
            Type type;
            ConstructorInfo target;
            try
            {
                type = Type.GetTypeFromHandle(moduleHandle.ResolveTypeHandle(typeToken));
                MethodBase method;
                // With 16777215 the method token is resolved alone; any other value is resolved as
                // a type token and used as the declaring-type context.
                if (declaringTypeToken == 16777215)
                {
                    method = MethodBase.GetMethodFromHandle(moduleHandle.ResolveMethodHandle(methodToken));
                }
                else
                {
                    method = MethodBase.GetMethodFromHandle(moduleHandle.ResolveMethodHandle(methodToken), moduleHandle.ResolveTypeHandle(declaringTypeToken));
                }
                target = ConstructorInfoConverter.ToConstructorInfo(method);
            }
            catch (Exception)
            {
                // Resolution failures reach the caller, so fields are touched only after both the
                // type and the constructor resolve.
                throw;
            }
            foreach (FieldInfo info in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField))
            {
                try
                {
                    ParameterInfo[] parameters = target.GetParameters();
                    // One slot more than the constructor has parameters, for the by-ref instance;
                    // a two-parameter constructor gives length 3, typed [Decl&, p1, p2].
                    int length = parameters.Length + 1;
                    Type[] paramTypes = new Type[length];
                    paramTypes[0] = target.DeclaringType.MakeByRefType();
                    for (int i = 1; i < length; i++)
                    {
                        paramTypes[i] = parameters[i - 1].ParameterType;
                    }
                    // Returns void and is owned by the resolved type with visibility checks
                    // skipped, so it can call a non-public constructor.
                    DynamicMethod method = new DynamicMethod(string.Empty, null, paramTypes, type, true);
                    ILGenerator iLGenerator = method.GetILGenerator();
                    if (length > 0)
                    {
                        iLGenerator.Emit(OpCodes.Ldarg_0);
                    }
                    if (length > 1)
                    {
                        iLGenerator.Emit(OpCodes.Ldarg_1);
                    }
                    if (length > 2)
                    {
                        iLGenerator.Emit(OpCodes.Ldarg_2);
                    }
                    if (length > 3)
                    {
                        iLGenerator.Emit(OpCodes.Ldarg_3);
                    }
                    // Beyond the first four arguments Ldarg_S takes an index byte; length 6 emits
                    // Ldarg_0 to Ldarg_3, then Ldarg_S 4 and 5.
                    if (length > 4)
                    {
                        for (int j = 4; j < length; j++)
                        {
                            iLGenerator.Emit(OpCodes.Ldarg_S, (byte)j);
                        }
                    }
                    iLGenerator.Emit(OpCodes.Call, target);
                    iLGenerator.Emit(OpCodes.Ret);
                    // The delegate type is the resolved type, so its Invoke signature must match
                    // paramTypes; a field that fails here keeps its value.
                    Delegate delegateForInvokeStaticMethod = method.CreateDelegate(type);
                    info.SetValue(null, delegateForInvokeStaticMethod);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
