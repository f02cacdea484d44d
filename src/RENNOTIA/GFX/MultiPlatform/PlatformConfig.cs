/*
 * Loads a PlatformConfig asset from Resources, picks the PlatformConfiguration whose
 * RuntimePlatform matches the running one, and applies that configuration's PlatformDefinition to
 * Unity's quality settings. Initialize must run once on the loaded asset. It records the static
 * Instance, builds a temporary configuration for Application.platform, scans the configurations
 * array, falls back to defaultDefinition, applies it and invokes OnRefresh. EmulateConfiguration
 * and PushDefinition later swap the active definition through the same static Definition and
 * OnRefresh path.
 */
using System;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.GFX.MultiPlatform
{
	public class PlatformConfig : ScriptableObject
	{
		private static Notify Log = NotifyManager.GetInstance <PlatformConfig>();


		/// <summary>
		/// Path to the asset. Relative to a Resources folder
		/// </summary>
		private const string FILE_LOCATION = "Platform/PlatformConfig";
		/// <summary>
		/// Invoked after each definition is applied, so listeners can re-read Definition.
		/// </summary>
		public static Action OnRefresh;
		public PlatformDefinition defaultDefinition;
		public PlatformConfiguration[] configurations;
		

		/// <summary>
		/// Accesses the Singleton.
		/// </summary>
		public static PlatformConfig Instance { get; private set; }
		/// <summary>
		/// Accesses the current PlatformDefinition.
		/// </summary>
		public static PlatformDefinition Definition { get; private set; }
		/// <summary>
		/// Accesses the current PlatformConfiguration. Value can get emulated.
		/// </summary>
		public static PlatformConfiguration currentConfiguration { get; private set; }


		/// <summary>
		/// Loads the config asset.
		/// </summary>
		/// <returns>Returns the loaded configuration asset.</returns>
		public static PlatformConfig Load()
		{
			if (Instance != null)
			{
				return Instance;
			}

			// Does not set Instance, so the returned asset still needs Initialize; this yields
			// null when no asset exists at that path.
			return Resources.Load<PlatformConfig>(FILE_LOCATION);
		}

		

		/// <summary>
		/// Loads the correct PlatformDefinition.
		/// </summary>
		public void Initialize()
		{
			if (Instance != null)
			{
				throw new InvalidOperationException("A PlatformConfig has already been initialized.");
			}

			Instance = this;

			GenerateCurrentPlatformConfiguration();

			// The loop does not break, so if several entries share the platform, the last one
			// wins.
			for (int i = 0; i < configurations.Length; i++)
			{
				if (currentConfiguration.CompareTo(configurations[i]) == 0)
				{
					currentConfiguration = configurations[i];
					Definition = currentConfiguration.definition;
					
				}
			}

			// Also reached when the matching entry has no definition assigned.
			if (Definition == null)
			{
				Log.Warning(this, "No PlatformDefinition could be located for current platform configuration. The default PlatformDefinition will be loaded.");
				Definition = defaultDefinition;

			}

			Definition.Apply();

			if (OnRefresh != null)
			{
				OnRefresh();
			}
		}
		private void GenerateCurrentPlatformConfiguration()
		{
			// A transient instance that is not in configurations; it only carries
			// Application.platform for the comparison above.
			currentConfiguration = CreateInstance <PlatformConfiguration>();
			
			currentConfiguration.definition = null;
			currentConfiguration.runtimePlatform = Application.platform;
		}
		public void EmulateConfiguration(PlatformConfiguration configuration)
		{
			// Clears the flag on the previously active configuration so that only the new one
			// reports itself as emulated.
			currentConfiguration.emulated = false;
			currentConfiguration = configuration;
			currentConfiguration.emulated = true;
			PushDefinition(currentConfiguration.definition);
		}
		public void PushDefinition(PlatformDefinition definition)
		{
			Definition = definition;
			Definition.Apply();

			if (OnRefresh != null)
			{
				OnRefresh();
			}

		}

	}
}
