/*
 * Typed holders for a single shader property. Each keeps a name, the ID Shader.PropertyToID gives
 * for it, and a value, and can write that value to a Material, to a MaterialPropertyBlock, or
 * globally for all shaders. The generic subclass stores a value of one type; the keyword class
 * stores an on/off flag and works through the keyword name instead of the ID.
 */
using UnityEngine;
using RENNOTIA.Core;

namespace RENNOTIA.GFX.Materials
{
	public abstract class MaterialPropertyData
	{
		/// <summary>
		/// One logger shared by all instances of every subclass.
		/// </summary>
		protected static Notify Log = NotifyManager.GetInstance<MaterialPropertyData>();
		public abstract MaterialPropertyType Type { get; }

		public readonly string name;
		public readonly int id;

		/// <summary>
		/// Boxed copy of the value, written only by the generic SetValue; the keyword class leaves
		/// it unset.
		/// </summary>
		protected object _value;

		public abstract void Apply(Material m);
		public abstract void Apply(MaterialPropertyBlock mpb);
		public abstract void ApplyGlobal();

		public MaterialPropertyData(string name)
		{
			this.name = name;
			// Equal names always give equal IDs, so data objects from different bindings with the
			// same name address the same shader property.
			id = Shader.PropertyToID(name);
		}
	}

	public abstract class MaterialPropertyData<T> : MaterialPropertyData
	{
		/// <summary>
		/// Holds default(T) until SetValue is called, so an early Apply writes 0 for a float or
		/// null for a texture.
		/// </summary>
		protected T value;

		public MaterialPropertyData(string name) : base(name) { }

		public T Value { get { return value; } }
		public void SetValue(T value)
		{
			this.value = value;
			this._value = value;
		}

	}

	public class MaterialFloatPropertyData : MaterialPropertyData<float>
	{
		public MaterialFloatPropertyData(string name) : base(name) { }

		public override MaterialPropertyType Type { get { return MaterialPropertyType.Float; } }

		public override void Apply(Material m)
		{
			m.SetFloat(id, value);
		}
		public override void Apply(MaterialPropertyBlock mpb)
		{
			mpb.SetFloat(id, value);
		}
		public override void ApplyGlobal()
		{
			Shader.SetGlobalFloat(id, value);
		}
	}

	public class MaterialColorPropertyData : MaterialPropertyData<Color>
	{
		public MaterialColorPropertyData(string name) : base(name) { }

		public override MaterialPropertyType Type { get { return MaterialPropertyType.Color; } }


		public override void Apply(Material m)
		{
			m.SetColor(id, value);
		}
		public override void Apply(MaterialPropertyBlock mpb)
		{
			mpb.SetColor(id, value);
		}
		public override void ApplyGlobal()
		{
			Shader.SetGlobalColor(id, value);
		}
	}

	public class MaterialVectorPropertyData : MaterialPropertyData<Vector4>
	{
		public MaterialVectorPropertyData(string name) : base(name) { }

		public override MaterialPropertyType Type { get { return MaterialPropertyType.Vector; } }

		public override void Apply(Material m)
		{
			m.SetVector(id, value);
		}
		public override void Apply(MaterialPropertyBlock mpb)
		{
			mpb.SetVector(id, value);
		}
		public override void ApplyGlobal()
		{
			Shader.SetGlobalVector(id, value);
		}
	}

	public class MaterialTexturePropertyData : MaterialPropertyData<Texture>
	{
		public MaterialTexturePropertyData(string name) : base(name) { }

		public override MaterialPropertyType Type { get { return MaterialPropertyType.Texture; } }

		public override void Apply(Material m)
		{
			m.SetTexture(id, value);
		}
		public override void Apply(MaterialPropertyBlock mpb)
		{
			mpb.SetTexture(id, value);
		}
		public override void ApplyGlobal()
		{
			Shader.SetGlobalTexture(id, value);
		}
	}

	public class MaterialMatrixPropertyData : MaterialPropertyData<Matrix4x4>
	{
		public MaterialMatrixPropertyData(string name) : base(name) { }

		public override MaterialPropertyType Type { get { return MaterialPropertyType.Matrix; } }

		public override void Apply(Material m)
		{
			m.SetMatrix(id, value);
		}
		public override void Apply(MaterialPropertyBlock mpb)
		{
			mpb.SetMatrix(id, value);
		}
		public override void ApplyGlobal()
		{
			Shader.SetGlobalMatrix(id, value);
		}
	}

	public class MaterialKeywordPropertyData : MaterialPropertyData
	{
		protected bool value;

		public MaterialKeywordPropertyData(string name) : base(name) { }

		public bool Value { get { return value; } }

		public override MaterialPropertyType Type { get { return MaterialPropertyType.Keyword; } }

		public void SetValue(bool enabled)
		{
			this.value = enabled;
		}
		/// <summary>
		/// Toggles the keyword on the material by name; the ID is not used.
		/// </summary>
		public override void Apply(Material m)
		{
			if (value)
				m.EnableKeyword(name);
			else
				m.DisableKeyword(name);
		}
		/// <summary>
		/// A MaterialPropertyBlock cannot carry keywords, so this only logs an error and leaves the
		/// block unchanged. A keyword binding in MaterialPropertyBlockOverride therefore logs on
		/// every ApplyAll.
		/// </summary>
		public override void Apply(MaterialPropertyBlock mpb)
		{
			Log.Error("Shader Keywords can not be assigned via a MaterialPropertyBlock.");
		}
		/// <summary>
		/// Toggles the keyword for every shader, not just for one material.
		/// </summary>
		public override void ApplyGlobal()
		{
			if (value)
				Shader.EnableKeyword(name);
			else
				Shader.DisableKeyword(name);
		}
	}
}
