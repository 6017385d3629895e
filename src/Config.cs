/*
 * Keeps the program's settings (default backup directory, language and rule list) in static fields
 * and persists them as Config.xml in Root.SettingsDirectory through XmlSerializer and the
 * ConfigSettings class. Load must run first: it creates the directory, then writes defaults when
 * the file is absent or reads it otherwise. Each rule change edits the static list and rewrites
 * the whole file through CreateNew.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using DE.Oneshell;

namespace SimpleDriveBackup
{
	public class Config
	{
		/// <summary>
		/// The parameterless constructor lets XmlSerializer create this class when reading the
		/// file.
		/// </summary>
		public class ConfigSettings
		{
			public string StandardBackupDirectory;
			public string Language;
			public List<Rule> Rules;
			
			public ConfigSettings()
			{
			}
		}
		
		/// <summary>
		/// These stay null until Load runs, so the rule methods depend on Load having been called.
		/// </summary>
		public static string StandardBackupDirectory;
		public static string Language;
		public static List<Rule> Rules;
		
		
		public static void Load()
		{
			if(!Root.SettingsDirectory.Exists)
				Root.SettingsDirectory.Create();
			
			if(!File.Exists(Root.SettingsDirectory.FullName + Path.DirectorySeparatorChar + "Config.xml"))
				CreateStandard();
			else
				Read();
		}
		
		
		public static void CreateStandard()
		{
			try
			{
				Config.ConfigSettings Settings = new Config.ConfigSettings();
				StandardBackupDirectory = Settings.StandardBackupDirectory = Environment.GetEnvironmentVariable("USERPROFILE") + Path.DirectorySeparatorChar + "SimpleDriveBackup";
				Language = Settings.Language = "lng_German";
				// The statics are set before the write, so the defaults stay in memory even if
				// writing fails and the exception is swallowed.
				Rules = Settings.Rules = new List<Rule>();
				
				XmlSerializer SerializeDataCollection = new XmlSerializer(typeof(Config.ConfigSettings));
				StreamWriter SerializeStream = File.CreateText(Root.SettingsDirectory.FullName + Path.DirectorySeparatorChar + "Config.xml");
				SerializeDataCollection.Serialize(SerializeStream, Settings);
				SerializeStream.Close();
			}
			catch (Exception)
			{
			}
		}
		
		public static void Read()
		{
			try
			{
				XmlSerializer DeSerializeDataCollection = new XmlSerializer(typeof(Config.ConfigSettings));
				Config.ConfigSettings Settings;
				using (StreamReader DeSerializeStream = File.OpenText(Root.SettingsDirectory.FullName + Path.DirectorySeparatorChar + "Config.xml"))
					Settings = (Config.ConfigSettings)(DeSerializeDataCollection.Deserialize(DeSerializeStream));
				
				StandardBackupDirectory = Settings.StandardBackupDirectory;
				Language = Settings.Language;
				Rules = Settings.Rules;
			}
			catch (Exception)
			{
				// An empty or malformed Config.xml is replaced by the defaults, as a missing one.
				CreateStandard();
			}
		}
		
		/// <summary>
		/// Copies the current statics into a ConfigSettings and overwrites Config.xml; write errors
		/// are silently dropped.
		/// </summary>
		public static void CreateNew()
		{
			try
			{
				Config.ConfigSettings Settings = new Config.ConfigSettings();
				Settings.StandardBackupDirectory = StandardBackupDirectory;
				Settings.Language = Language;
				Settings.Rules = Rules;
				
				XmlSerializer SerializeDataCollection = new XmlSerializer(typeof(Config.ConfigSettings));
				StreamWriter SerializeStream = File.CreateText(Root.SettingsDirectory.FullName + Path.DirectorySeparatorChar + "Config.xml");
				SerializeDataCollection.Serialize(SerializeStream, Settings);
				SerializeStream.Close();
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// No check for an existing UUID is made, and the result is always true.
		/// </summary>
		public static bool AddRule(Rule rule)
		{
			Rules.Add(rule);
			CreateNew();
			return true;
		}
		
		public static bool ContainsRule(string UUID)
		{
			for(int i = 0; i < Rules.Count; i++)
				if(Rules[i].UUID.Equals(UUID))
					return true;
			
			return false;
		}
		
		/// <summary>
		/// Every rule with a matching UUID is replaced; with no match the list is unchanged but the
		/// file is still rewritten.
		/// </summary>
		public static void UpdateRule(Rule rule)
		{
			for(int i = 0; i < Rules.Count; i++)
				if(Rules[i].UUID.Equals(rule.UUID))
					Rules[i] = rule;
			CreateNew();
		}
		
		public static Rule GetRule(string UUID)
		{
			for(int i = 0; i < Rules.Count; i++)
				if(Rules[i].UUID.Equals(UUID))
					return Rules[i];
			
			// An unknown UUID yields a fresh Rule, not null.
			return new Rule();
		}
		
		public static void RemoveRule(string UUID)
		{
			// Builds a filtered copy and swaps the reference, so every rule with that UUID is
			// removed.
			List<Rule> buffer = new List<Rule>();
			foreach(Rule rule in Rules)
				if(!rule.UUID.Equals(UUID))
					buffer.Add(rule);
			Rules = buffer;
			CreateNew();
		}
	}
}
