using System;
using UnityEngine;
using System.Collections.Generic;
using GameDataEditor;

namespace GameDataEditor
{
	/// <summary>
	/// Holds one piece's values in member fields and writes them through to GDEDataManager under
	/// this item's key. Each value is stored under the matching ...Key string below, so renaming
	/// one of those strings leaves values saved under the old name unread.
	/// </summary>
	public class GDEPieceData : IGDEData
	{
		public GDEPieceData( string key) 
			: base(key) 
		{
			// Registration runs before any setter can be called, including the setters in
			// ShallowClone's object initializer.
			GDEDataManager.RegisterItem(this.SchemaName(), key);
		}
		
		/// <summary>
		/// The _keys
		/// These are the dictionary keys for the properties of this class.
		/// </summary>
		private static string IsUnlockedKey = "IsUnlocked";
		
		private static string IsReadKey = "IsRead";
		
		private static string TitleKeyKey = "TitleKey";
		
		private static string CharacterKey = "Character";
		
		private static string ChineseSummaryKey = "ChineseSummary";
		
		private static string EnglishSummaryKey = "EnglishSummary";
		
		private static string TraditionalSummaryKey = "TraditionalSummary";
		
		private static string ptBRSummaryKey = "ptBRSummary";
		
		private static string ruSummaryKey = "ruSummary";
		
		private static string ukSummaryKey = "ukSummary";
		
		private static string ChineseContent1Key = "ChineseContent1";
		
		private static string EnglishContent1Key = "EnglishContent1";
		
		private static string TraditionalContent1Key = "TraditionalContent1";
		
		private static string ptBRContent1Key = "ptBRContent1";
		
		private static string ruContent1Key = "ruContent1";
		
		private static string ukContent1Key = "ukContent1";
		
		private static string ChineseContent2Key = "ChineseContent2";
		
		private static string EnglishContent2Key = "EnglishContent2";
		
		private static string TraditionalContent2Key = "TraditionalContent2";
		
		private static string ptBRContent2Key = "ptBRContent2";
		
		private static string ruContent2Key = "ruContent2";
		
		private static string ukContent2Key = "ukContent2";
		
		// The member variables.
		private bool _IsUnlocked; 
		
		/// <summary>
		/// These fields start at false, 0 and null. The setters compare against them, and
		/// LoadFromDict and LoadFromSavedData fill them.
		/// </summary>
		private bool _IsRead; 
		
		private int _TitleKey; 
		
		private int _Character; 
		
		private string _ChineseSummary; 
		
		private string _EnglishSummary; 
		
		private string _TraditionalSummary; 
		
		private string _ptBRSummary; 
		
		private string _ruSummary; 
		
		private string _ukSummary; 
		
		private string _ChineseContent1; 
		
		private string _EnglishContent1; 
		
		private string _TraditionalContent1; 
		
		private string _ptBRContent1; 
		
		private string _ruContent1; 
		
		private string _ukContent1; 
		
		private string _ChineseContent2; 
		
		private string _EnglishContent2; 
		
		private string _TraditionalContent2; 
		
		private string _ptBRContent2; 
		
		private string _ruContent2; 
		
		private string _ukContent2; 
		
		//---------------------
		// Properties
		//---------------------

		/// <description>IsUnlocked IsUnlocked</description>
		public bool IsUnlocked 
		{
			get 
			{
				return _IsUnlocked;
			}
			set 
			{
				// A write happens only when the value differs, so assigning the current value
				// saves nothing. On a fresh instance, setting false stores no entry, because the
				// field already holds false.
				if (_IsUnlocked != value) // Checking for changed value
				{								
					_IsUnlocked = value;
					GDEDataManager.SetBool(_key, IsUnlockedKey, _IsUnlocked);
				}
			}
		}
		
		/// <description>IsRead IsRead</description>
		public bool IsRead 
		{
			get 
			{
				return _IsRead;
			}
			set 
			{
				if (_IsRead != value) // Checking for changed value
				{								
					_IsRead = value;
					GDEDataManager.SetBool(_key, IsReadKey, _IsRead);
				}
			}
		}
		
		/// <description>TitleKey TitleKey</description>
		public int TitleKey 
		{
			get 
			{
				return _TitleKey;
			}
			set 
			{
				if (_TitleKey != value) // Checking for changed value
				{								
					_TitleKey = value;
					// The same rule applies to ints. Setting 0 on a fresh instance writes nothing.
					GDEDataManager.SetInt(_key, TitleKeyKey, _TitleKey);
				}
			}
		}
		
		/// <description>Character Character</description>
		public int Character 
		{
			get 
			{
				return _Character;
			}
			set 
			{
				if (_Character != value) // Checking for changed value
				{								
					_Character = value;
					GDEDataManager.SetInt(_key, CharacterKey, _Character);
				}
			}
		}
		
		/// <description>ChineseSummary ChineseSummary</description>
		public string ChineseSummary 
		{
			get 
			{
				return _ChineseSummary;
			}
			set 
			{
				// For strings, != compares contents, not references. Equal text from another
				// instance does not trigger a write, and null to null counts as unchanged, but
				// null to empty text counts as a change and is saved.
				if (_ChineseSummary != value) // Checking for changed value
				{								
					_ChineseSummary = value;
					GDEDataManager.SetString(_key, ChineseSummaryKey, _ChineseSummary);
				}
			}
		}
		
		/// <description>EnglishSummary EnglishSummary</description>
		public string EnglishSummary 
		{
			get 
			{
				return _EnglishSummary;
			}
			set 
			{
				if (_EnglishSummary != value) // Checking for changed value
				{								
					_EnglishSummary = value;
					GDEDataManager.SetString(_key, EnglishSummaryKey, _EnglishSummary);
				}
			}
		}
		
		/// <description>TraditionalSummary TraditionalSummary</description>
		public string TraditionalSummary 
		{
			get 
			{
				return _TraditionalSummary;
			}
			set 
			{
				if (_TraditionalSummary != value) // Checking for changed value
				{								
					_TraditionalSummary = value;
					GDEDataManager.SetString(_key, TraditionalSummaryKey, _TraditionalSummary);
				}
			}
		}
		
		/// <description>ptBRSummary ptBRSummary</description>
		public string ptBRSummary 
		{
			get 
			{
				return _ptBRSummary;
			}
			set 
			{
				if (_ptBRSummary != value) // Checking for changed value
				{								
					_ptBRSummary = value;
					GDEDataManager.SetString(_key, ptBRSummaryKey, _ptBRSummary);
				}
			}
		}
		
		/// <description>ruSummary ruSummary</description>
		public string ruSummary 
		{
			get 
			{
				return _ruSummary;
			}
			set 
			{
				if (_ruSummary != value) // Checking for changed value
				{								
					_ruSummary = value;
					GDEDataManager.SetString(_key, ruSummaryKey, _ruSummary);
				}
			}
		}
		
		/// <description>ukSummary ukSummary</description>
		public string ukSummary 
		{
			get 
			{
				return _ukSummary;
			}
			set 
			{
				if (_ukSummary != value) // Checking for changed value
				{								
					_ukSummary = value;
					GDEDataManager.SetString(_key, ukSummaryKey, _ukSummary);
				}
			}
		}
		
		/// <description>ChineseContent1 ChineseContent1</description>
		public string ChineseContent1 
		{
			get 
			{
				return _ChineseContent1;
			}
			set 
			{
				if (_ChineseContent1 != value) // Checking for changed value
				{								
					_ChineseContent1 = value;
					GDEDataManager.SetString(_key, ChineseContent1Key, _ChineseContent1);
				}
			}
		}
		
		/// <description>EnglishContent1 EnglishContent1</description>
		public string EnglishContent1 
		{
			get 
			{
				return _EnglishContent1;
			}
			set 
			{
				if (_EnglishContent1 != value) // Checking for changed value
				{								
					_EnglishContent1 = value;
					GDEDataManager.SetString(_key, EnglishContent1Key, _EnglishContent1);
				}
			}
		}
		
		/// <description>TraditionalContent1 TraditionalContent1</description>
		public string TraditionalContent1 
		{
			get 
			{
				return _TraditionalContent1;
			}
			set 
			{
				if (_TraditionalContent1 != value) // Checking for changed value
				{								
					_TraditionalContent1 = value;
					GDEDataManager.SetString(_key, TraditionalContent1Key, _TraditionalContent1);
				}
			}
		}
		
		/// <description>ptBRContent1 ptBRContent1</description>
		public string ptBRContent1 
		{
			get 
			{
				return _ptBRContent1;
			}
			set 
			{
				if (_ptBRContent1 != value) // Checking for changed value
				{								
					_ptBRContent1 = value;
					GDEDataManager.SetString(_key, ptBRContent1Key, _ptBRContent1);
				}
			}
		}
		
		/// <description>ruContent1 ruContent1</description>
		public string ruContent1 
		{
			get 
			{
				return _ruContent1;
			}
			set 
			{
				if (_ruContent1 != value) // Checking for changed value
				{								
					_ruContent1 = value;
					GDEDataManager.SetString(_key, ruContent1Key, _ruContent1);
				}
			}
		}
		
		/// <description>ukContent1 ukContent1</description>
		public string ukContent1 
		{
			get 
			{
				return _ukContent1;
			}
			set 
			{
				if (_ukContent1 != value) // Checking for changed value
				{								
					_ukContent1 = value;
					GDEDataManager.SetString(_key, ukContent1Key, _ukContent1);
				}
			}
		}
		
		/// <description>ChineseContent2 ChineseContent2</description>
		public string ChineseContent2 
		{
			get 
			{
				return _ChineseContent2;
			}
			set 
			{
				if (_ChineseContent2 != value) // Checking for changed value
				{								
					_ChineseContent2 = value;
					GDEDataManager.SetString(_key, ChineseContent2Key, _ChineseContent2);
				}
			}
		}
		
		/// <description>EnglishContent2 EnglishContent2</description>
		public string EnglishContent2 
		{
			get 
			{
				return _EnglishContent2;
			}
			set 
			{
				if (_EnglishContent2 != value) // Checking for changed value
				{								
					_EnglishContent2 = value;
					GDEDataManager.SetString(_key, EnglishContent2Key, _EnglishContent2);
				}
			}
		}
		
		/// <description>TraditionalContent2 TraditionalContent2</description>
		public string TraditionalContent2 
		{
			get 
			{
				return _TraditionalContent2;
			}
			set 
			{
				if (_TraditionalContent2 != value) // Checking for changed value
				{								
					_TraditionalContent2 = value;
					GDEDataManager.SetString(_key, TraditionalContent2Key, _TraditionalContent2);
				}
			}
		}
		
		/// <description>ptBRContent2 ptBRContent2</description>
		public string ptBRContent2 
		{
			get 
			{
				return _ptBRContent2;
			}
			set 
			{
				if (_ptBRContent2 != value) // Checking for changed value
				{								
					_ptBRContent2 = value;
					GDEDataManager.SetString(_key, ptBRContent2Key, _ptBRContent2);
				}
			}
		}
		
		/// <description>ruContent2 ruContent2</description>
		public string ruContent2 
		{
			get 
			{
				return _ruContent2;
			}
			set 
			{
				if (_ruContent2 != value) // Checking for changed value
				{								
					_ruContent2 = value;
					GDEDataManager.SetString(_key, ruContent2Key, _ruContent2);
				}
			}
		}
		
		/// <description>ukContent2 ukContent2</description>
		public string ukContent2 
		{
			get 
			{
				return _ukContent2;
			}
			set 
			{
				if (_ukContent2 != value) // Checking for changed value
				{								
					_ukContent2 = value;
					GDEDataManager.SetString(_key, ukContent2Key, _ukContent2);
				}
			}
		}
		
		//---------------------
		// Collection Functions
		//---------------------

		
	   	/// <summary>
		/// Converts the class fields to GDE data.
		/// </summary>
		public override Dictionary<string, object> SaveToDict()
		{
			// GDE Schema Identifier
			Dictionary<string,object> aDict = new Dictionary<string, object>( );
			// The schema tag sits next to the fields, under a name that none of the field keys
			// use.
			aDict.Add( "_gdeSchema", "Piece" );

		    // Add generated fields
			aDict.Merge(true, IsUnlocked.ToGDEDict(IsUnlockedKey));
			// The fields are read through the properties, so the dictionary reflects the in-memory
			// values, not what the manager currently has stored.
			aDict.Merge(true, IsRead.ToGDEDict(IsReadKey));
			aDict.Merge(true, TitleKey.ToGDEDict(TitleKeyKey));
			aDict.Merge(true, Character.ToGDEDict(CharacterKey));
			aDict.Merge(true, ChineseSummary.ToGDEDict(ChineseSummaryKey));
			aDict.Merge(true, EnglishSummary.ToGDEDict(EnglishSummaryKey));
			aDict.Merge(true, TraditionalSummary.ToGDEDict(TraditionalSummaryKey));
			aDict.Merge(true, ptBRSummary.ToGDEDict(ptBRSummaryKey));
			aDict.Merge(true, ruSummary.ToGDEDict(ruSummaryKey));
			aDict.Merge(true, ukSummary.ToGDEDict(ukSummaryKey));
			aDict.Merge(true, ChineseContent1.ToGDEDict(ChineseContent1Key));
			aDict.Merge(true, EnglishContent1.ToGDEDict(EnglishContent1Key));
			aDict.Merge(true, TraditionalContent1.ToGDEDict(TraditionalContent1Key));
			aDict.Merge(true, ptBRContent1.ToGDEDict(ptBRContent1Key));
			aDict.Merge(true, ruContent1.ToGDEDict(ruContent1Key));
			aDict.Merge(true, ukContent1.ToGDEDict(ukContent1Key));
			aDict.Merge(true, ChineseContent2.ToGDEDict(ChineseContent2Key));
			aDict.Merge(true, EnglishContent2.ToGDEDict(EnglishContent2Key));
			aDict.Merge(true, TraditionalContent2.ToGDEDict(TraditionalContent2Key));
			aDict.Merge(true, ptBRContent2.ToGDEDict(ptBRContent2Key));
			aDict.Merge(true, ruContent2.ToGDEDict(ruContent2Key));
			aDict.Merge(true, ukContent2.ToGDEDict(ukContent2Key));
			
			return aDict;
		}

		/// <summary>
		/// Updates the custom items, after they have been fetched.
		/// </summary>
		/// <param name="rebuildKeyList">Wheter to rebuild keylist or not.</param>
		public override void UpdateCustomItems (bool rebuildKeyList)
		{
			// Do Nothing
		}

		/// <summary>
		/// Inits the member variables with the dictionary data,
		/// then applies the saved data.
		/// </summary>
		/// <param name="dataKey">The primary key.</param>
		/// <param name="dict">If null, only the saved data is loaded.</param>
		public override void LoadFromDict (string dataKey, Dictionary<string,object> dict)
		{
			// The key is set first, so both branches and LoadFromSavedData work against the new
			// key.
			_key = dataKey;
			
			// With no dictionary, the fields keep their current values and act as the defaults for
			// the saved data. On a fresh instance those defaults are false, 0 and null.
			if (dict == null)
			{
				// if no data to load, load from the saved data.
				LoadFromSavedData(dataKey);
				return;
			}
			
			// Init the generated fields if they exist
			dict.TryGetBool(IsUnlockedKey, out _IsUnlocked);
			// Out arguments are always assigned, so each field is overwritten by its lookup even
			// when its key is missing from dict. No field keeps the value it had before this call.
			dict.TryGetBool(IsReadKey, out _IsRead);
			dict.TryGetInt(TitleKeyKey, out _TitleKey);
			dict.TryGetInt(CharacterKey, out _Character);
			dict.TryGetString(ChineseSummaryKey, out _ChineseSummary);
			dict.TryGetString(EnglishSummaryKey, out _EnglishSummary);
			dict.TryGetString(TraditionalSummaryKey, out _TraditionalSummary);
			dict.TryGetString(ptBRSummaryKey, out _ptBRSummary);
			dict.TryGetString(ruSummaryKey, out _ruSummary);
			dict.TryGetString(ukSummaryKey, out _ukSummary);
			dict.TryGetString(ChineseContent1Key, out _ChineseContent1);
			dict.TryGetString(EnglishContent1Key, out _EnglishContent1);
			dict.TryGetString(TraditionalContent1Key, out _TraditionalContent1);
			dict.TryGetString(ptBRContent1Key, out _ptBRContent1);
			dict.TryGetString(ruContent1Key, out _ruContent1);
			dict.TryGetString(ukContent1Key, out _ukContent1);
			dict.TryGetString(ChineseContent2Key, out _ChineseContent2);
			dict.TryGetString(EnglishContent2Key, out _EnglishContent2);
			dict.TryGetString(TraditionalContent2Key, out _TraditionalContent2);
			dict.TryGetString(ptBRContent2Key, out _ptBRContent2);
			dict.TryGetString(ruContent2Key, out _ruContent2);
			dict.TryGetString(ukContent2Key, out _ukContent2);
			
			// This must run after the dictionary reads. The dictionary values become the defaults,
			// and anything saved under this key overrides them. Reversing the order would let dict
			// overwrite saved progress such as IsUnlocked and IsRead.
			LoadFromSavedData(dataKey);
		}

		/// <summary>
		/// Loads the fields from the saved data,
		/// keeping the current values as defaults.
		/// </summary>
		public override void LoadFromSavedData (string dataKey)
		{
			// The key is stored as well as used, so later setters and resets write under this key.
			_key = dataKey;
			
			// Init generated fields with defaults.
			_IsUnlocked = GDEDataManager.GetBool(_key, IsUnlockedKey, _IsUnlocked);
			// Each call passes the current field as the fallback. A field with nothing saved keeps
			// its value instead of being cleared.
			_IsRead = GDEDataManager.GetBool(_key, IsReadKey, _IsRead);
			_TitleKey = GDEDataManager.GetInt(_key, TitleKeyKey, _TitleKey);
			_Character = GDEDataManager.GetInt(_key, CharacterKey, _Character);
			_ChineseSummary = GDEDataManager.GetString(_key, ChineseSummaryKey, _ChineseSummary);
			_EnglishSummary = GDEDataManager.GetString(_key, EnglishSummaryKey, _EnglishSummary);
			_TraditionalSummary = GDEDataManager.GetString(_key, TraditionalSummaryKey, _TraditionalSummary);
			_ptBRSummary = GDEDataManager.GetString(_key, ptBRSummaryKey, _ptBRSummary);
			_ruSummary = GDEDataManager.GetString(_key, ruSummaryKey, _ruSummary);
			_ukSummary = GDEDataManager.GetString(_key, ukSummaryKey, _ukSummary);
			_ChineseContent1 = GDEDataManager.GetString(_key, ChineseContent1Key, _ChineseContent1);
			_EnglishContent1 = GDEDataManager.GetString(_key, EnglishContent1Key, _EnglishContent1);
			_TraditionalContent1 = GDEDataManager.GetString(_key, TraditionalContent1Key, _TraditionalContent1);
			_ptBRContent1 = GDEDataManager.GetString(_key, ptBRContent1Key, _ptBRContent1);
			_ruContent1 = GDEDataManager.GetString(_key, ruContent1Key, _ruContent1);
			_ukContent1 = GDEDataManager.GetString(_key, ukContent1Key, _ukContent1);
			_ChineseContent2 = GDEDataManager.GetString(_key, ChineseContent2Key, _ChineseContent2);
			_EnglishContent2 = GDEDataManager.GetString(_key, EnglishContent2Key, _EnglishContent2);
			_TraditionalContent2 = GDEDataManager.GetString(_key, TraditionalContent2Key, _TraditionalContent2);
			_ptBRContent2 = GDEDataManager.GetString(_key, ptBRContent2Key, _ptBRContent2);
			_ruContent2 = GDEDataManager.GetString(_key, ruContent2Key, _ruContent2);
			_ukContent2 = GDEDataManager.GetString(_key, ukContent2Key, _ukContent2);
		}
		
		/// <summary>
		/// Shallow Clone where differences
		/// are only the primary key.
		/// </summary>
		public GDEPieceData ShallowClone()
		{
			// Changes will be only the key
			string aGuid = Guid.NewGuid().ToString();

			// The constructor registers the new key first. The initializer then runs each setter
			// against the new instance's fields, which start at false, 0 and null. Copied values
			// equal to those are not written under the new key, and every other copied value is
			// saved at once. The copy is taken from this instance's in-memory values, not from
			// what is saved under the old key.
			return new GDEPieceData(aGuid)
			{
				IsUnlocked = IsUnlocked,
				IsRead = IsRead,
				TitleKey = TitleKey,
				Character = Character,
				ChineseSummary = ChineseSummary,
				EnglishSummary = EnglishSummary,
				TraditionalSummary = TraditionalSummary,
				ptBRSummary = ptBRSummary,
				ruSummary = ruSummary,
				ukSummary = ukSummary,
				ChineseContent1 = ChineseContent1,
				EnglishContent1 = EnglishContent1,
				TraditionalContent1 = TraditionalContent1,
				ptBRContent1 = ptBRContent1,
				ruContent1 = ruContent1,
				ukContent1 = ukContent1,
				ChineseContent2 = ChineseContent2,
				EnglishContent2 = EnglishContent2,
				TraditionalContent2 = TraditionalContent2,
				ptBRContent2 = ptBRContent2,
				ruContent2 = ruContent2,
				ukContent2 = ukContent2
			};
		}
		
		/// <summary>
		/// Deep Clone where differences
		/// are a new primary key.
		/// </summary>
		public GDEPieceData DeepClone()
		{
			// Clone the instance, give it a new key.
			GDEPieceData aClonedItem = ShallowClone();

			// Every field is a bool, an int or an immutable string, so the shallow copy already
			// shares nothing that could be changed in place.
			return aClonedItem;
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_IsUnlocked()
		{
			// After this call the member field still holds the old value, so it is re-read below.
			// The field is assigned directly rather than through the setter, so nothing is saved
			// back.
			GDEDataManager.ResetToDefault(_key, IsUnlockedKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			// This reads the item's whole stored dictionary, but only this field is taken from it.
			// Other fields keep their in-memory values, even if they differ from what is stored.
			GDEDataManager.Get(_key, out dict);
			dict.TryGetBool(IsUnlockedKey, out _IsUnlocked);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_IsRead()
		{
			// These are the same steps as Reset_IsUnlocked: reset the stored entry, then refresh
			// only this field from the stored dictionary.
			GDEDataManager.ResetToDefault(_key, IsReadKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetBool(IsReadKey, out _IsRead);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_TitleKey()
		{
			GDEDataManager.ResetToDefault(_key, TitleKeyKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt(TitleKeyKey, out _TitleKey);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_Character()
		{
			GDEDataManager.ResetToDefault(_key, CharacterKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetInt(CharacterKey, out _Character);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ChineseSummary()
		{
			GDEDataManager.ResetToDefault(_key, ChineseSummaryKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ChineseSummaryKey, out _ChineseSummary);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_EnglishSummary()
		{
			GDEDataManager.ResetToDefault(_key, EnglishSummaryKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(EnglishSummaryKey, out _EnglishSummary);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_TraditionalSummary()
		{
			GDEDataManager.ResetToDefault(_key, TraditionalSummaryKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(TraditionalSummaryKey, out _TraditionalSummary);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ptBRSummary()
		{
			GDEDataManager.ResetToDefault(_key, ptBRSummaryKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ptBRSummaryKey, out _ptBRSummary);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ruSummary()
		{
			GDEDataManager.ResetToDefault(_key, ruSummaryKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ruSummaryKey, out _ruSummary);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ukSummary()
		{
			GDEDataManager.ResetToDefault(_key, ukSummaryKey);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ukSummaryKey, out _ukSummary);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ChineseContent1()
		{
			GDEDataManager.ResetToDefault(_key, ChineseContent1Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ChineseContent1Key, out _ChineseContent1);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_EnglishContent1()
		{
			GDEDataManager.ResetToDefault(_key, EnglishContent1Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(EnglishContent1Key, out _EnglishContent1);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_TraditionalContent1()
		{
			GDEDataManager.ResetToDefault(_key, TraditionalContent1Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(TraditionalContent1Key, out _TraditionalContent1);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ptBRContent1()
		{
			GDEDataManager.ResetToDefault(_key, ptBRContent1Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ptBRContent1Key, out _ptBRContent1);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ruContent1()
		{
			GDEDataManager.ResetToDefault(_key, ruContent1Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ruContent1Key, out _ruContent1);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ukContent1()
		{
			GDEDataManager.ResetToDefault(_key, ukContent1Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ukContent1Key, out _ukContent1);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ChineseContent2()
		{
			GDEDataManager.ResetToDefault(_key, ChineseContent2Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ChineseContent2Key, out _ChineseContent2);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_EnglishContent2()
		{
			GDEDataManager.ResetToDefault(_key, EnglishContent2Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(EnglishContent2Key, out _EnglishContent2);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_TraditionalContent2()
		{
			GDEDataManager.ResetToDefault(_key, TraditionalContent2Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(TraditionalContent2Key, out _TraditionalContent2);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ptBRContent2()
		{
			GDEDataManager.ResetToDefault(_key, ptBRContent2Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ptBRContent2Key, out _ptBRContent2);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ruContent2()
		{
			GDEDataManager.ResetToDefault(_key, ruContent2Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ruContent2Key, out _ruContent2);
		}
		
		/// <summary>
		/// Reset the specified field to default value
		/// and will reinitialize this instance.
		/// </summary>
		public void Reset_ukContent2()
		{
			GDEDataManager.ResetToDefault(_key, ukContent2Key);
			
			// Update member variable.
			Dictionary<string, object> dict;
			GDEDataManager.Get(_key, out dict);
			dict.TryGetString(ukContent2Key, out _ukContent2);
		}
		
		/// <summary>
		/// Reset all fields.
		/// </summary>
		public void ResetAll()
		{
			// The order of these resets does not matter. Each one touches a different key, and
			// nothing is read back until all are done.
			GDEDataManager.ResetToDefault(_key, TitleKeyKey);
			GDEDataManager.ResetToDefault(_key, IsUnlockedKey);
			GDEDataManager.ResetToDefault(_key, IsReadKey);
			GDEDataManager.ResetToDefault(_key, CharacterKey);
			GDEDataManager.ResetToDefault(_key, ChineseSummaryKey);
			GDEDataManager.ResetToDefault(_key, EnglishSummaryKey);
			GDEDataManager.ResetToDefault(_key, TraditionalSummaryKey);
			GDEDataManager.ResetToDefault(_key, ptBRSummaryKey);
			GDEDataManager.ResetToDefault(_key, ruSummaryKey);
			GDEDataManager.ResetToDefault(_key, ukSummaryKey);
			GDEDataManager.ResetToDefault(_key, ChineseContent1Key);
			GDEDataManager.ResetToDefault(_key, EnglishContent1Key);
			GDEDataManager.ResetToDefault(_key, TraditionalContent1Key);
			GDEDataManager.ResetToDefault(_key, ptBRContent1Key);
			GDEDataManager.ResetToDefault(_key, ruContent1Key);
			GDEDataManager.ResetToDefault(_key, ukContent1Key);
			GDEDataManager.ResetToDefault(_key, ChineseContent2Key);
			GDEDataManager.ResetToDefault(_key, EnglishContent2Key);
			GDEDataManager.ResetToDefault(_key, TraditionalContent2Key);
			GDEDataManager.ResetToDefault(_key, ptBRContent2Key);
			GDEDataManager.ResetToDefault(_key, ruContent2Key);
			GDEDataManager.ResetToDefault(_key, ukContent2Key);
            Dictionary<string,object> aDict;
			// One fetch after all resets is enough. LoadFromDict refills every field from it and
			// then applies LoadFromSavedData on top. If aDict comes back null, only the saved data
			// is applied, with the current fields, still holding their pre-reset values, as
			// defaults.
			GDEDataManager.Get(_key, out aDict);
			// Update member variables.
			LoadFromDict(_key, aDict);
		}
	}
}
