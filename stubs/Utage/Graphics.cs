// Stands in for Utage's graphic objects: groups of layers holding the drawn objects, their effect colors, timers and animations.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	// A command's draw request: the graphic to show and the fade time.
	public class AdvGraphicOperaitonArg
	{
		public AdvGraphicOperaitonArg(AdvCommand command, AdvGraphicInfo graphic, float fadeTime = 0f)
		{
			Command = command;
			FadeTime = fadeTime;
			if (graphic != null) graphic.Command = command;
		}

		public AdvCommand Command { get; private set; }
		public float FadeTime { get; private set; }
	}

	// The script's color times the other colors of an object; a change is passed on to the object's graphic.
	public class AdvEffectColor
	{
		readonly Action<AdvEffectColor> m_onChanged;
		Color m_scriptColor = Color.white;

		internal AdvEffectColor(Action<AdvEffectColor> onChanged) { m_onChanged = onChanged; }

		public Color ScriptColor
		{
			get { return m_scriptColor; }
			set
			{
				m_scriptColor = value;
				m_onChanged(this);
			}
		}

		public Color MulColor { get { return m_scriptColor; } }
	}

	public interface IAdvGraphicObjectCustom
	{
		void ChangeResourceOnDrawSub(AdvGraphicInfo graphic);
		void OnEffectColorsChange(AdvEffectColor color);
	}

	// What an object shows: a prefab, a texture... The game adds its own kinds.
	public abstract class AdvGraphicBase : MonoBehaviour
	{
		public AdvGraphicObject ParentObject { get; private set; }
		public AdvGraphicLayer Layer { get { return ParentObject == null ? null : ParentObject.Layer; } }

		public virtual void Init(AdvGraphicObject parentObject) { ParentObject = parentObject; }

		internal virtual void SetCommandArg(AdvCommand command) { }

		internal virtual void OnEffectColorsChange(AdvEffectColor color) { }
	}

	public abstract class AdvGraphicObjectPrefabBase : AdvGraphicBase
	{
		// The prefab instance being shown.
		protected GameObject currentObject;

		protected abstract void ChangeResourceOnDrawSub(AdvGraphicInfo graphic);
	}

	public class AdvRenderTextureSpace : MonoBehaviour
	{
	}

	// One drawn object (a character, a background) under a layer.
	public class AdvGraphicObject : MonoBehaviour
	{
		AdvEffectColor m_effectColor;

		public AdvGraphicLayer Layer { get; internal set; }

		public AdvEffectColor EffectColor
		{
			get
			{
				if (m_effectColor == null)
				{
					m_effectColor = new AdvEffectColor(color =>
					{
						if (TargetObject != null) TargetObject.OnEffectColorsChange(color);
					});
				}
				return m_effectColor;
			}
		}

		// The stand-in loads no resources: whoever builds the object sets what shows it.
		public AdvGraphicBase TargetObject { get; set; }
		public AdvGraphicBase RenderObject { get; set; }
		public AdvRenderTextureSpace RenderTextureSpace { get; set; }

		internal void Draw(AdvGraphicOperaitonArg arg)
		{
			if (TargetObject != null && arg.Command != null) TargetObject.SetCommandArg(arg.Command);
		}
	}

	public class AdvLayerSettingData
	{
		public float RotX { get; set; }
		public float RotY { get; set; }
		public float RotZ { get; set; }
	}

	public class AdvGraphicLayer
	{
		public AdvGraphicLayer(string name) { Name = name; }

		public string Name { get; private set; }
		public AdvLayerSettingData SettingData { get; } = new AdvLayerSettingData();
		public Dictionary<string, AdvGraphicObject> Objects { get; } = new Dictionary<string, AdvGraphicObject>();

		// The object drawn last on this layer.
		public AdvGraphicObject DefaultObject { get; internal set; }
	}

	// The layers of one kind of graphic (characters, backgrounds).
	public class AdvGraphicGroup
	{
		const string DefaultLayerName = "Default";

		readonly Transform m_root;
		readonly Dictionary<string, AdvGraphicLayer> m_layers = new Dictionary<string, AdvGraphicLayer>();

		internal AdvGraphicGroup(Transform root) { m_root = root; }

		public AdvGraphicLayer FindLayer(string layerName)
		{
			AdvGraphicLayer layer;
			return m_layers.TryGetValue(layerName, out layer) ? layer : null;
		}

		public AdvGraphicLayer FindLayerFromObjectName(string name)
		{
			foreach (var layer in m_layers.Values)
			{
				if (layer.Objects.ContainsKey(name)) return layer;
			}
			return null;
		}

		public AdvGraphicObject FindObject(string name)
		{
			AdvGraphicLayer layer = FindLayerFromObjectName(name);
			return layer == null ? null : layer.Objects[name];
		}

		public List<AdvGraphicObject> AllGraphics()
		{
			var list = new List<AdvGraphicObject>();
			foreach (var layer in m_layers.Values) list.AddRange(layer.Objects.Values);
			return list;
		}

		public bool IsContians(string layerName, string name)
		{
			AdvGraphicLayer layer = string.IsNullOrEmpty(layerName) ? FindLayerFromObjectName(name) : FindLayer(layerName);
			return layer != null && layer.Objects.ContainsKey(name);
		}

		// Draws the object on the layer (an empty layer name keeps the layer it is on); it moves there from any other layer.
		public AdvGraphicObject DrawCharacter(string layerName, string name, AdvGraphicOperaitonArg arg)
		{
			AdvGraphicLayer current = FindLayerFromObjectName(name);
			if (string.IsNullOrEmpty(layerName)) layerName = current != null ? current.Name : DefaultLayerName;
			AdvGraphicLayer layer = FindLayer(layerName);
			if (layer == null)
			{
				layer = new AdvGraphicLayer(layerName);
				m_layers.Add(layerName, layer);
			}

			AdvGraphicObject obj;
			if (current != null)
			{
				obj = current.Objects[name];
				current.Objects.Remove(name);
			}
			else
			{
				var go = new GameObject(name);
				go.transform.SetParent(m_root, false);
				obj = go.AddComponent<AdvGraphicObject>();
			}
			layer.Objects[name] = obj;
			layer.DefaultObject = obj;
			obj.Layer = layer;
			obj.Draw(arg);
			return obj;
		}

		// Takes the object off its layer and destroys it when the fade time has passed.
		public void FadeOut(string name, float fadeTime)
		{
			AdvGraphicLayer layer = FindLayerFromObjectName(name);
			if (layer == null) return;
			AdvGraphicObject obj = layer.Objects[name];
			layer.Objects.Remove(name);
			if (layer.DefaultObject == obj) layer.DefaultObject = null;
			UnityEngine.Object.Destroy(obj.gameObject, fadeTime);
		}
	}

	public class AdvGraphicManager
	{
		internal AdvGraphicManager(AdvEngine engine)
		{
			CharacterManager = new AdvGraphicGroup(engine.transform);
			BgManager = new AdvGraphicGroup(engine.transform);
		}

		public AdvGraphicGroup CharacterManager { get; private set; }
		public AdvGraphicGroup BgManager { get; private set; }

		// The name the background object is drawn under.
		public string BgSpriteName { get; set; } = "BG";

		// True while a scene is replayed from the gallery: characters are not redrawn.
		public bool IsEventMode { get; set; }
	}

	// Calls back each frame with the progress of a time span, then once at its end.
	public class Timer : MonoBehaviour
	{
		float m_duration;
		float m_time;
		bool m_running;
		Action<Timer> m_onUpdate;
		Action<Timer> m_onComplete;

		public bool AutoDestroy { get; set; }

		public float Time01 { get { return m_duration <= 0f ? 1f : Mathf.Clamp01(m_time / m_duration); } }

		public void StartTimer(float duration, Action<Timer> onUpdate, Action<Timer> onComplete)
		{
			m_duration = duration;
			m_time = 0f;
			m_onUpdate = onUpdate;
			m_onComplete = onComplete;
			m_running = true;
		}

		public float GetCurve(float from, float to) { return Mathf.Lerp(from, to, Time01); }

		void Update()
		{
			if (!m_running) return;
			m_time += Time.deltaTime;
			if (m_onUpdate != null) m_onUpdate(this);
			if (m_time < m_duration) return;
			m_running = false;
			if (m_onComplete != null) m_onComplete(this);
			if (AutoDestroy) Destroy(this);
		}
	}

	// Plays an animation clip at a speed and calls back when it has run its length.
	public class AdvAnimationPlayer : MonoBehaviour
	{
		float m_endTime;
		Action m_onComplete;

		public bool AutoDestory { get; set; }
		public bool EnableSave { get; set; }
		public bool IsPlaying { get; private set; }

		public void Play(AnimationClip clip, float speed, Action onComplete)
		{
			m_endTime = Time.time + clip.length / speed;
			m_onComplete = onComplete;
			IsPlaying = true;
		}

		void Update()
		{
			if (!IsPlaying || Time.time < m_endTime) return;
			IsPlaying = false;
			if (m_onComplete != null) m_onComplete();
			if (AutoDestory) Destroy(this);
		}
	}
}
