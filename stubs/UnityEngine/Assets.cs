// Stand-in for Unity's asset types (Sprite, Texture, AudioClip, Material, TextAsset), written from how the game calls them.
namespace UnityEngine
{
	public class Sprite : Object { }

	public class Texture : Object { }

	public class AudioClip : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		/// <summary>
		/// Stores nothing here, unlike Unity.
		/// </summary>
		public void SetColor (string propertyName, Color color) { }
		public void SetTexture (string propertyName, Texture texture) { }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text => System.Text.Encoding.UTF8.GetString (bytes);
		public override string ToString () => text;
	}
}
