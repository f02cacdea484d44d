/*
 * An asset that pairs a replacement shader with a tag for cameras. Create builds one at runtime,
 * Apply installs it on a camera persistently, and Render draws a single frame with it.
 */
using UnityEngine;


namespace RENNOTIA.GFX
{
	[CreateAssetMenu (fileName = "NewReplacementShaderDefinition.asset", menuName = "GFX/Replacement Shader Definition")]
	public class ReplacementShaderDefinition : ScriptableObject
	{

		public Shader Shader { get { return shader; } }

		public string ReplacementTag { get { return replacementTag; } }

		[SerializeField] private Shader shader;
		[SerializeField] private string replacementTag;

		public static ReplacementShaderDefinition Create(Shader shader, string replacementTag)
		{
			ReplacementShaderDefinition definition = ScriptableObject.CreateInstance<ReplacementShaderDefinition>();
			definition.shader = shader;
			definition.replacementTag = replacementTag;
			return definition;
		}

		public void Apply(Camera camera)
		{
			// Unity replaces only objects whose shader has a matching value for this tag, and an
			// empty tag replaces every shader.
			camera.SetReplacementShader(shader, replacementTag);
		}
		public void Render(Camera camera)
		{
			camera.RenderWithShader(shader, replacementTag);
		}

	}

}
