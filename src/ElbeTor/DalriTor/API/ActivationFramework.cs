/*
 * Wraps a licensing client behind a lazily created single instance. FindDelegate searches the
 * client's private instance methods for one whose parameter counts fit a requested operation code.
 * It then emits a static dynamic method that constructs a fresh client, pushes forwarded arguments
 * plus zero or null padding, and calls the found method. GetLicenseInformation, Activate and Trial
 * each request a delegate, cast it to the matching Func type and convert its result; Activate
 * reads an unmanaged structure from the returned address. The remaining methods are string helpers
 * that normalize and check key text, and read a key from a URL-scheme command-line argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using ElbeTor.AllaRo;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using System.Management;
using ElbeTor.DalriTor.Extensions;
using System.Xml.Serialization;

namespace ElbeTor.DalriTor.API
{
    public class ActivationFramework
    {
        /// <summary>
        /// Set on the first read of Current and reused afterwards; the private constructor leaves
        /// Current as the only way to get an instance.
        /// </summary>
        private static ActivationFramework _uniqueInstance;
        private ActivationFramework() { }

        public static ActivationFramework Current
        {
            get
            {
                if (_uniqueInstance != null)
                {
                    return _uniqueInstance;
                }

                _uniqueInstance = new ActivationFramework();
                return _uniqueInstance;
            }
        }

        /// <summary>
        /// Returns a Func whose parameters are paramTypes and whose result is returnType for the
        /// shape chosen by delegateType. Returns null when the code has no case or no client method
        /// fits. Each call emits a new dynamic method, and every invocation of that delegate builds
        /// a new client through its parameterless constructor.
        /// </summary>
        public Delegate FindDelegate(int delegateType)
        {
            Type[] types = { typeof(Holders.ActivationClient) };
            foreach (Type type in types)
            {
                MethodInfo[] methodInfos = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (MethodInfo methodInfo in methodInfos)
                {
                    int numberOfArgs = 0;
                    int argsCount = 0;
                    // A random hex name, distinct for each dynamic method; it only labels the
                    // method.
                    var dynamicMethodName = Guid.NewGuid().ToString().Replace("-", "");
                    Type argType = typeof(Int32);
                    Type[] paramTypes = new Type[0];
                    Type returnType = typeof(void);

                    // numberOfArgs is the target's total parameter count, argsCount how many of
                    // those have type argType, paramTypes the delegate's own parameters and
                    // returnType its result. The switch sits inside the loop, so an unknown code
                    // returns null on the first method examined.
                    switch (delegateType)
                    {
                        case (int)ActivationDelegateType.kDMActivator_Activate:
                            numberOfArgs = 6;
                            argsCount = 2;
                            argType = typeof(Int32);
                            paramTypes = new[] { typeof(string), typeof(string), typeof(string), typeof(bool?) };
                            returnType = typeof(Int64);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_ApplyUpdate:
                            numberOfArgs = 13;
                            argsCount = 11;
                            argType = typeof(Int32);
                            paramTypes = new[] { typeof(string), typeof(string) };
                            returnType = typeof(Boolean);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_CheckIfNeedsUpdate:
                            numberOfArgs = 7;
                            argsCount = 7;
                            argType = typeof(Int32);
                            paramTypes = new Type[0];
                            returnType = typeof(Int32);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_CleanActivation:
                        case (int)ActivationDelegateType.kDMActivator_CleanActivation_1:
                            numberOfArgs = 14;
                            argsCount = 14;
                            argType = typeof(Int32);
                            paramTypes = Type.EmptyTypes;
                            returnType = typeof(Int64);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_Destroy:
                            numberOfArgs = 8;
                            argsCount = 8;
                            argType = typeof(Int32);
                            paramTypes = Type.EmptyTypes;
                            returnType = typeof(Tuple<Int32, Int32>);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_IsRegistered:
                            numberOfArgs = 8;
                            argsCount = 7;
                            argType = typeof(Boolean);
                            paramTypes = new[] { typeof(Int32) };
                            returnType = typeof(object);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_IsTrial:
                            numberOfArgs = 8;
                            argsCount = 7;
                            argType = typeof(Int32);
                            paramTypes = new[] { typeof(Int64) };
                            returnType = typeof(Boolean);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_IsRegisteredVersion:
                            numberOfArgs = 8;
                            argsCount = 8;
                            argType = typeof(Boolean);
                            paramTypes = Type.EmptyTypes;
                            returnType = typeof(string);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_StaticGetStoresInformation:
                            numberOfArgs = 14;
                            argsCount = 13;
                            argType = typeof(Int32);
                            paramTypes = new[] { typeof(string), typeof(Int32) };
                            returnType = typeof(Tuple<string, Int32>);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_IsTrialValid:
                            numberOfArgs = 13;
                            argsCount = 12;
                            argType = typeof(Int32);
                            paramTypes = new[] { typeof(string) };
                            returnType = typeof(Tuple<string, string>);
                            break;
                        case (int)ActivationDelegateType.kDMActivator_ResetActivation_1:
                        case (int)ActivationDelegateType.kDMActivator_ResetActivation_2:
                            numberOfArgs = 6;
                            argsCount = 2;
                            argType = typeof(Int32);
                            paramTypes = Type.EmptyTypes;
                            returnType = typeof(Int64);
                            break;
                        // RemoveStoreValue (kDMActivator_Create) has no method in this version.
                        default:
                            return null;
                    }

                    ParameterInfo[] parameterInfos = methodInfo.GetParameters();
                    // A method matches when its total parameter count equals numberOfArgs and
                    // exactly argsCount of those parameters have type argType. The targets are
                    // ActivationClient's private instance methods, whose trailing reserved
                    // parameters make each shape distinct; the first match wins.
                    if (parameterInfos.Count() == numberOfArgs && parameterInfos.Count(p => p.ParameterType == argType) == argsCount)
                    {
                        // Static, attached to the client's module, with skipVisibility set to true
                        // so the body may call the client's non-public method.
                        DynamicMethod dynamicMethod = new DynamicMethod(dynamicMethodName, System.Reflection.MethodAttributes.Static,
                                 CallingConventions.Standard,
                                 returnType, paramTypes, type.Module, true);

                        ILGenerator il = dynamicMethod.GetILGenerator();

                        // Local 0 holds the new client and local 1 the result; the Stloc_0/Ldloc_0
                        // pair leaves the client on the stack as the call's target.
                        LocalBuilder lb0 = il.DeclareLocal(type);
                        LocalBuilder lb1 = il.DeclareLocal(returnType);

                        il.Emit(OpCodes.Newobj, type.GetConstructor(Type.EmptyTypes));
                        il.Emit(OpCodes.Stloc_0);
                        il.Emit(OpCodes.Ldloc_0);

                        // Activate forwards its four delegate arguments in order; the loop below
                        // pads its two int parameters.
                        if (delegateType == (int)ActivationDelegateType.kDMActivator_Activate)
                        {
                            il.Emit(OpCodes.Ldarg_0);
                            il.Emit(OpCodes.Ldarg_1);
                            il.Emit(OpCodes.Ldarg_2);
                            il.Emit(OpCodes.Ldarg_3);
                        }

                        if (delegateType == (int)ActivationDelegateType.kDMActivator_ResetActivation_1 || delegateType == (int)ActivationDelegateType.kDMActivator_ResetActivation_2)
                        {
                            // This branch pushes the status code itself, so the loop below pads
                            // only the last, reserved int.
                            argsCount = 1;
                            // These four locals follow the two declared above, which is why the
                            // short forms Stloc_2 and Stloc_3 and the index 4 and 5 forms address
                            // them.
                            LocalBuilder lb2 = il.DeclareLocal(typeof(string));
                            LocalBuilder lb3 = il.DeclareLocal(typeof(string));
                            LocalBuilder lb4 = il.DeclareLocal(typeof(string));
                            LocalBuilder lb5 = il.DeclareLocal(typeof(bool?));

                            // Each store-then-load pair leaves the value on the stack. The call
                            // therefore receives three nulls, then false as a bool?, then the
                            // status code of the variant (1 Validate, 2 Deactivate).
                            il.Emit(OpCodes.Ldnull);
                            il.Emit(OpCodes.Stloc_2);
                            il.Emit(OpCodes.Ldloc_2);
                            il.Emit(OpCodes.Ldnull);
                            il.Emit(OpCodes.Stloc_3);
                            il.Emit(OpCodes.Ldloc_3);
                            il.Emit(OpCodes.Ldnull);
                            il.Emit(OpCodes.Stloc, (short)4);
                            il.Emit(OpCodes.Ldloc_S, (byte)4);
                            il.Emit(OpCodes.Ldc_I4_0);
                            il.Emit(OpCodes.Newobj, typeof(bool?).GetConstructor(new[] { typeof(bool) }));
                            il.Emit(OpCodes.Stloc, (short)5);
                            il.Emit(OpCodes.Ldloc_S, (byte)5);

                            if (delegateType == (int)ActivationDelegateType.kDMActivator_ResetActivation_1)
                            {
                                il.Emit(OpCodes.Ldc_I4_1);
                            }

                            if (delegateType == (int)ActivationDelegateType.kDMActivator_ResetActivation_2)
                            {
                                il.Emit(OpCodes.Ldc_I4_2);
                            }
                        }

                        // These three forward their single delegate argument as the first
                        // parameter. For IsRegistered the forwarded int is not of argType bool, so
                        // seven false values follow it, for eight parameters.
                        if (delegateType == (int)ActivationDelegateType.kDMActivator_IsTrial || delegateType == (int)ActivationDelegateType.kDMActivator_IsRegistered ||
                            delegateType == (int)ActivationDelegateType.kDMActivator_IsTrialValid)
                        {
                            il.Emit(OpCodes.Ldarg_0);
                        }

                        // Both forward two arguments first. For ApplyUpdate neither string is an
                        // int, so eleven zeros follow, for thirteen parameters.
                        // StaticGetStoresInformation forwards a string and an int; the int counts
                        // as one of its thirteen ints, so twelve zeros follow, for fourteen
                        // parameters.
                        if (delegateType == (int)ActivationDelegateType.kDMActivator_ApplyUpdate || delegateType == (int)ActivationDelegateType.kDMActivator_StaticGetStoresInformation)
                        {
                            il.Emit(OpCodes.Ldarg_0);
                            il.Emit(OpCodes.Ldarg_1);
                        }

                        // Fills the remaining argType parameters with 0; a forwarded argument of
                        // argType is one of them. For example, IsTrial forwards one long and pushes
                        // seven zeros, for eight parameters in total.
                        argsCount -= paramTypes.Count(p => p == argType);
                        // Ldc_I4_0 pushes a 32-bit zero, which the call takes as 0 for Int32
                        // parameters and as false for Boolean ones. Codes that forward nothing,
                        // such as Destroy, receive padding only.
                        for (int i = 0; i < argsCount; i = i + 1)
                        {
                            il.Emit(OpCodes.Ldc_I4_0);
                        }

                        // The values pushed above bind to the found method's parameters by
                        // position, ahead of the client instance already on the stack.
                        il.Emit(OpCodes.Callvirt, methodInfo);

                        // Every case in the switch sets a non-void returnType, so the result
                        // passes through local 1 before Ret.
                        if (returnType.ToString() != typeof(void).ToString())
                        {
                            il.Emit(OpCodes.Stloc_1);
                            il.Emit(OpCodes.Ldloc_1);
                        }
                        il.Emit(OpCodes.Ret);

                        // The parameter types followed by the return type are what
                        // Expression.GetDelegateType maps to a Func. For IsRegistered this gives
                        // Func<int, object>, the type GetLicenseInformation casts to.
                        List<Type> argsTypes = new List<Type>();
                        foreach (Type item in paramTypes)
                        {
                            argsTypes.Add(item);
                        }
                        argsTypes.Add(returnType);

                        return dynamicMethod.CreateDelegate(Expression.GetDelegateType(argsTypes.ToArray()));
                    }
                }
            }

            // Reached when no ActivationClient method fits the shape for delegateType.
            return null;
        }

        /// <summary>
        /// Asks the client for the value stored under informationKeys by passing the key as an int
        /// to the IsRegistered delegate. When no delegate is found, or it returns null, the result
        /// carries an empty string instead; both paths pass false as the first argument.
        /// </summary>
        public ActivationInfo GetLicenseInformation(LicenseInformationKeys informationKeys)
        {
            string activationInfo = string.Empty;

            var method = (this.FindDelegate((int)ActivationDelegateType.kDMActivator_IsRegistered) as Func<int, object>);
            if (method != null)
            {
                var info = method((int)informationKeys);
                if (info != null)
                {
                    return new ActivationInfo(false, info);
                }
            }

            return new ActivationInfo(false, activationInfo);
        }
        public ActivationResult Activate(string activationCode, string userName, string userEmail, bool keepUpToDate)
        {
            // The returned long is used as the address of an unmanaged ActivationResult, which
            // PtrToStructure copies into a managed value.
            var method = (ActivationFramework.Current.FindDelegate((int)ActivationDelegateType.kDMActivator_Activate) as Func<string, string, string, bool?, long>);
            long returnValue = method(activationCode, userName, userEmail, keepUpToDate);

            return (ActivationResult)Marshal.PtrToStructure(new IntPtr(returnValue), typeof(ActivationResult));
        }
        /// <summary>
        /// Any exception from the delegate call is discarded and reported as TrialInfo(false,
        /// false), including the one raised when no delegate was found and method is null.
        /// Allocation and StructureToPtr run before the try, so failures there propagate to the
        /// caller.
        /// </summary>
        public TrialInfo Trial(ElbeTor.AllaRo.TrialType trialType)
        {
            var method = (ActivationFramework.Current.FindDelegate((int)ActivationDelegateType.kDMActivator_IsTrial) as Func<long, bool>);

            // The trial type is written to an unmanaged buffer whose address goes to the IsTrial
            // delegate as a long, the way the client reads it. The buffer is freed after the call.
            IntPtr dfEnumBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(trialType));
            Marshal.StructureToPtr(trialType, dfEnumBuffer, false);
            long valToPass = dfEnumBuffer.ToInt64();

            try
            {
                var returnValue = method(valToPass);
                // The first argument is false on this path too; the second is the boolean the
                // delegate returned.
                return new TrialInfo(false, returnValue);
            }
            catch (Exception)
            {
            }
            finally
            {
                Marshal.FreeHGlobal(dfEnumBuffer);
            }
            return new TrialInfo(false, false);
        }

        /// <summary>
        /// After the extension call, each listed character is deleted and the rest is uppercased.
        /// Deletion is case-sensitive and precedes ToUpper, so uppercase forms of the listed
        /// letters are gone while lowercase forms are kept and come out uppercase. For example, if
        /// the extension leaves "aQ7e", the result is "A7E".
        /// </summary>
        public string PrepareKey(string actNumber)
        {
            actNumber = actNumber.RemoveNonEnglishAlphaNumeric();
            actNumber = actNumber.Replace("0", string.Empty);
            actNumber = actNumber.Replace("I", string.Empty);
            actNumber = actNumber.Replace("-", string.Empty);
            actNumber = actNumber.Replace("Q", string.Empty);
            actNumber = actNumber.Replace("Z", string.Empty);
            actNumber = actNumber.Replace("/", string.Empty);
            actNumber = actNumber.Replace("X", string.Empty);
            actNumber = actNumber.Replace("Y", string.Empty);
            actNumber = actNumber.Replace("D", string.Empty);
            actNumber = actNumber.Replace("E", string.Empty);

            actNumber = actNumber.ToUpper();
            return actNumber;
        }
        /// <summary>
        /// True only for keys longer than ten characters ('\n' converts to 10) that contain no
        /// hyphen and whose first character is a digit or whose first j, H or G sits exactly ten
        /// places before the end. For a 12-character key starting with a letter, that marker must
        /// be at index 2. An earlier j, H or G makes IndexOfAny stop there and the test fail, and
        /// -1 can never match because Length exceeds ten.
        /// </summary>
        public bool IsKeyValid(string actNumber)
        {
            if (actNumber.Length > '\n')
            {
                if (actNumber.IndexOf('-') == -1)
                {
                    if (char.IsDigit(actNumber[0]) || actNumber.IndexOfAny(new char[]
                    {
                        'j',
                        'H',
                        'G'
                    }) == actNumber.Length - 10)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same marker test as IsKeyValid, but nine places from the end and with no hyphen
        /// or digit rule. A 12-character key therefore needs its first j, H or G at index 3. Null
        /// or empty input returns false.
        /// </summary>
        public bool IsAdditionalInfoNeeded(string actNumber)
        {
            if (!string.IsNullOrEmpty(actNumber) && actNumber.Length > '\n' && actNumber.IndexOfAny(new char[]
            {
                'j',
                'H',
                'G'
            }) == actNumber.Length - 9)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks every command-line argument, the executable path included, for a case-insensitive
        /// prefix equal to AllaRoSettings.URLActivationSchema.
        /// </summary>
        public bool IsRunUsingURLSchema()
        {
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            foreach (string text in commandLineArgs)
            {
                if (text.ToUpper().StartsWith(AllaRoSettings.URLActivationSchema.ToUpper()))
                {
                    return true;
                }
            }
            
            return false;
        }

        public string GetKeyFromURLSchema()
        {
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            foreach (string text in commandLineArgs)
            {
                if (!string.IsNullOrEmpty(AllaRoSettings.URLActivationSchema) && text.ToUpper().StartsWith(AllaRoSettings.URLActivationSchema.ToUpper()))
                {
                    string xml = text.Replace(AllaRoSettings.URLActivationSchema, string.Empty);
                    xml = xml.Replace("/", string.Empty);
                    xml = xml.Replace("\"", string.Empty);

                   return xml;
                }
            }
            return string.Empty;
        }

    }
}
