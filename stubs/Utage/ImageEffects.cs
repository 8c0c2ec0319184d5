// Stands in for Utage's camera image effects: components found or added on a camera by their type name.
using System;
using System.Reflection;
using UnityEngine;

namespace Utage
{
	public abstract class ImageEffectBase : MonoBehaviour
	{
	}

	// An effect whose strength runs from 0 (off) to 1.
	public interface IImageEffectStrength
	{
		float Strength { get; set; }
	}

	public static class ImageEffectUtil
	{
		// Finds the effect named by its class name on the target, or adds it; false when no such effect class exists.
		public static bool TryGetComonentCreateIfMissing(string type, out ImageEffectBase component, out bool isNew, GameObject target)
		{
			isNew = false;
			foreach (var effect in target.GetComponents<ImageEffectBase>())
			{
				if (effect.GetType().Name == type)
				{
					component = effect;
					return true;
				}
			}
			component = null;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var t in types)
				{
					if (t != null && t.Name == type && typeof(ImageEffectBase).IsAssignableFrom(t) && !t.IsAbstract)
					{
						component = (ImageEffectBase)target.AddComponent(t);
						isNew = true;
						return true;
					}
				}
			}
			return false;
		}
	}
}
