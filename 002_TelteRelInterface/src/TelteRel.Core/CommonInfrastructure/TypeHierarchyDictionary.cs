using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TelteRel.Core.CommonInfrastructure
{
	/// <summary>
	/// This class act like a dictionary but , it also maintain key value paris
	/// based on type, and the append look up feature to bring value of the BaseType
	/// that our type was not registered for, but those base type
	/// has registered themselves before hand.
	/// If neither the type nor any of its base types up to the most derive type is registered,
	/// the KeyNotFoundValue is returned, or the lookup fails if no such value was given.
	/// </summary>
	/// <typeparam name="TValue">The type for values of the Dictionary</typeparam>
	public class TypeHierarchyDictionary<TValue>
	{
		private readonly Type _mostDeriveTypeInSystemHierarchy;
		private readonly TValue _keyNotFoundValue;
		private readonly bool _throwIfKeyNotFound;

		/// <summary>
		/// Last Registered keys value pair
		/// </summary>
		private readonly Dictionary<Type, TValue> _conventionalMap;

		/// <summary>
		/// Registered key value pair automatically obtained from
		/// <see cref="_conventionalMap" /> used only for fast search
		/// </summary>
		private readonly Dictionary<Type, TValue> _automaticPerformanceDictionary;

		/// <summary>
		/// Buffer list for storing type value temperory
		/// </summary>
		private readonly List<Type> _tempTypeBufferList;

		/// <summary>
		/// See above
		/// </summary>
		/// <param name="mostDeriveType">The must derive typle in the system type hierarchy</param>
		/// <param name="keyNotFoundValue">This vlaue will return if the type doesn't match any key</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TypeHierarchyDictionary(Type mostDeriveType, TValue keyNotFoundValue)
		{
			this._conventionalMap = new Dictionary<Type, TValue>();
			this._automaticPerformanceDictionary = new Dictionary<Type, TValue>();
			this._tempTypeBufferList = new List<Type>();
			this._mostDeriveTypeInSystemHierarchy = mostDeriveType ?? throw new ArgumentNullException("Type hierarchy dictionary can't be declared without reference to most derive type");
			this._keyNotFoundValue = keyNotFoundValue;
			this._throwIfKeyNotFound = false;
		}

		/// <summary>
		/// See above
		/// </summary>
		/// <param name="mostDeriveType"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TypeHierarchyDictionary(Type mostDeriveType)
		{
			this._conventionalMap = new Dictionary<Type, TValue>();
			this._automaticPerformanceDictionary = new Dictionary<Type, TValue>();
			this._tempTypeBufferList = new List<Type>();
			if (mostDeriveType == null)
			{
				throw new ArgumentNullException("Type hierarchy dictionary can't be declared without reference to most derive type");
			}
			this._mostDeriveTypeInSystemHierarchy = mostDeriveType;
			this._throwIfKeyNotFound = true;
		}

		/// <summary>
		/// See <see cref="AddOrUpdate(Type, TValue)"/>
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddOrUpdate<TKey>(TValue value)
		{
			this.AddOrUpdate(typeof(TKey), value);
		}

		/// <summary>
		/// Used to register value or key pair
		/// </summary>
		/// <param name="key">The type of the new value for the key</param>
		/// <param name="newValue">The new value as acociated with key</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddOrUpdate(Type key, TValue newValue)
		{
			// If map already contains key override its old value
			// else add new value to key by key
			if (this._conventionalMap.ContainsKey(key))
			{
				this._conventionalMap[key] = newValue;
			}
			else
			{
				this._conventionalMap.Add(key, newValue);
			}

			// If a type derived from this key is already registered, the cached values below this key are dropped and searched again
			bool derivedKeyRegistered = false;
			foreach (Type keyInMap in this._conventionalMap.Keys)
			{
				if (key != keyInMap)
				{
					if (key.IsAssignableFrom(
							keyInMap)) // not asignable means type does not derive from regiested type
					{
						derivedKeyRegistered = true;
						break;
					}
				}
			}

			#region Key Flush
			this._tempTypeBufferList.Clear();
			foreach (Type performanceKeyInMap in this._automaticPerformanceDictionary.Keys)
			{
				if (key.IsAssignableFrom(performanceKeyInMap))
				{
					this._tempTypeBufferList.Add(performanceKeyInMap);
				}
			}
			for (int typeIndex = 0; typeIndex < _tempTypeBufferList.Count; typeIndex++)
			{
				if (derivedKeyRegistered)
				{
					this._automaticPerformanceDictionary.Remove(_tempTypeBufferList[typeIndex]);
				}
				else
				{
					this._automaticPerformanceDictionary[_tempTypeBufferList[typeIndex]] = newValue;
				}
			}
			this._tempTypeBufferList.Clear();
			#endregion
		}

		/// <summary>
		/// See <see cref="TryGetValue(System.Type,out TValue)" />
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TryGetValue<TKey>(out TValue value)
		{
			return this.TryGetValue(typeof(TKey), out value);
		}

		/// <summary><para>
		/// This methods searchs for the passed <see cref="Type" /> in <see cref="_conventionalMap" />.
		/// Then it searches <see cref="_automaticPerformanceDictionary" />, which holds the values
		/// of types not directly registered but found before through a registered base class.
		/// Otherwise it walks up the base classes until a registered one is found and caches its value.
		/// </para>
		/// <para>
		/// if all attempt failed it turns to its KeyNotFoundValue
		/// </para>
		/// </summary>
		/// <param name="keyType">The key to search its value for</param>
		/// <param name="result">
		/// The inital key not found value<b></b>
		/// (set in default constructor) otherwise the actial key value
		/// </param>
		/// <returns><![CDATA[
		/// 	if(type is found){return true; }else{return false;}
		/// ]]></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TryGetValue(Type keyType, out TValue result)
		{
			if (keyType == null)
			{
				throw new ArgumentNullException("Value type to search for must not be null");
			}

			// firts lets search if the type is already registered 
			if (this._conventionalMap.TryGetValue(keyType, out result))
			{
				return true;
			}

			// Check if performance value already exists of not
			if (this._automaticPerformanceDictionary.TryGetValue(keyType, out result))
			{
				return true;
			}

			// if key type is not registered neither is a performance key then traverse search it in the hierachy type
			Type searchingType = keyType;
			do
			{
				// The end of hierarchy is the most derive type given to the constructor.
				// If it is reached no base class was registered,
				// so only the key not found value can be used
				if (searchingType == this._mostDeriveTypeInSystemHierarchy)
				{
					if (this._throwIfKeyNotFound)
					{
						result = default;
						return false;
					}
					result = this._keyNotFoundValue;
					return true;
				}
				searchingType = searchingType.BaseType;

				// Untill we found something that is registered we continoue traversing
			} while (!this._conventionalMap.TryGetValue(searchingType, out result));

			// This point is only reached if some base class is registered in
			// the _conventinalMap, so its value is cached for the key type
			this._automaticPerformanceDictionary.Add(keyType, result);
			return true;
		}
	}
}
