/*
 * Maps render-data types to presenter factory delegates and finds them on demand. A creator is
 * either registered directly through RegisterPresenterCreator or found by reflection. When
 * GetPresenter misses, it first reads a ChartTypesRestrationAttribute from each loaded assembly,
 * then scans every type for subclasses of BaseForDataRegistration<>. Both paths end in
 * RegisterIfNeed, which creates the registration base's type argument as a Registerer and lets it
 * register itself. All state is held in static dictionaries shared by every caller.
 */
using TelteRel.Core.BaseTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.Exceptions;
using TelteRel.Core.DataManagement;
using TelteRel.Interface;
using TelteRel.Interface.PresentationData.BaseTypes;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.CommonInfrastructure
{
    public static class PresenterResolver
    {
        /// <summary>
        /// Result of the attribute check for each assembly: true when ChartTypesRestrationAttribute
        /// was found and registered, false otherwise. Either way, the attribute of that assembly is
        /// not read again.
        /// </summary>
        private static readonly Dictionary<Assembly, bool> loadingAssemblies = new Dictionary<Assembly, bool>();

        private static readonly TypeHierarchyDictionary<CreatePresenter> registeredPresenterCreators =
           new TypeHierarchyDictionary<CreatePresenter>(typeof(RenderData));

        /// <summary>
        /// One cached delegate is handed to every Registerer, so it can pull in other assemblies
        /// through the same attribute check.
        /// </summary>
        private static readonly RegisterDependantAssembley registerAssembleyIfNeedFunc =
           new RegisterDependantAssembley(RegisterAssemblyIfNeed);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool RegisterAssemblyIfNeed(Assembly assembly)
        {
            if (loadingAssemblies.TryGetValue(assembly, out bool res))
                return res;
            var attributes = assembly.GetCustomAttributes(
                typeof(ChartTypesRestrationAttribute),
                inherit: false);
            if (attributes.Length > 0)
            {
                // Only the first attribute is used, and its Type goes through the same base-class
                // walk as a scanned type.
                RegisterIfNeed(BaseDataRegistrationType(), ((ChartTypesRestrationAttribute)attributes[0]).Type);
                res = true;
            }
            else
            {
                res = false;
            }
            loadingAssemblies.Add(assembly, res);
            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterPresenterAssembliesIfNeed()
        {
            Type baseDataRegistrationType = BaseDataRegistrationType();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    // This fallback tries every type, whether or not the assembly carries the
                    // attribute.
                    foreach (var type in assembly.GetTypes())
                    {
                        RegisterIfNeed(baseDataRegistrationType, type);
                    }
                }
                catch (ReflectionTypeLoadException)
                {
                    // If GetTypes fails, the rest of that assembly is skipped and the scan goes on
                    // with the next one.
                    continue;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterIfNeed(Type baseDataRegistrationType, Type type)
        {
            if (type.IsCheckRegistrationBase(baseDataRegistrationType, out Type baseOfType))
            {
                // baseOfType is the constructed BaseForDataRegistration<T>, so argument 0 is T.
                // For example, a class deriving from BaseForDataRegistration<MyRegisterer> yields
                // MyRegisterer, which is created with its parameterless constructor and cast to
                // Registerer.
                Type presenterDataType = baseOfType.GetGenericArguments()[0];
                // A subclass that is still open, such as Foo<T> : BaseForDataRegistration<T>,
                // gives a generic parameter that cannot be created, so it is skipped.
                if (presenterDataType.IsGenericParameter == false)
                {
                    ((Registerer)Activator.CreateInstance(presenterDataType)).Register(registerAssembleyIfNeedFunc);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsCheckRegistrationBase(this Type type, Type baseDataRegistrationType, out Type baseOfType)
        {
            // Walks up the base-class chain and compares generic classes by their open definition,
            // so any closed BaseForDataRegistration<X> matches. The walk stops at object or at a
            // null base.
            while (type != null && type != typeof(object))
            {
                var currType = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
                if (baseDataRegistrationType == currType)
                {
                    baseOfType = type;
                    return true;
                }
                type = type.BaseType;
            }
            baseOfType = null;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Type BaseDataRegistrationType() => typeof(BaseForDataRegistration<>).GetGenericTypeDefinition();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterPresenterCreator<TRenderData>(CreatePresenter<TRenderData> newCreator) where TRenderData : RenderData
        {
            // Wraps the typed creator in an untyped one that casts the RenderData back to
            // TRenderData before calling it.
            registeredPresenterCreators.AddOrUpdate<TRenderData>(
                (RenderData rd, PresenterCreationArg pca, ParentInfo pi) => newCreator((TRenderData)rd, pca, pi));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IPresenter GetPresenter(RenderData renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
        {
            Type type = renderData.GetType();
            // The lookup uses the runtime type and grows in cost: first the table, then the
            // attribute pass over all assemblies, then the full type scan. ArgumentException is
            // thrown only if all three miss.
            if (registeredPresenterCreators.TryGetValue(type, out CreatePresenter createPresenter) == false)
            {
                RegisterPresenterCreatorForAllAssemblies();
                if (registeredPresenterCreators.TryGetValue(type, out createPresenter) == false)
                {
                    RegisterPresenterAssembliesIfNeed();
                    if (registeredPresenterCreators.TryGetValue(type, out createPresenter) == false)
                    {
                        throw new ArgumentException(
                            nameof(renderData) + " of type " + renderData.GetType() + " don't have registered presenter creator");
                    }
                }
            }
            return createPresenter(renderData, presenterCreationArg, parentInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterPresenterCreatorForAllAssemblies()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                RegisterAssemblyIfNeed(assembly);
            }
        }
    }
}
