// Plain stand-in for the Unity engine (not Unity's code): audio, animation, effects, textures and cameras.
// Nothing is drawn or heard: each keeps the state a script sets or reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Audio {
	public class AudioMixerGroup : Object {}
}

namespace UnityEngine {

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		// every one-shot played, with its volume
		public List<KeyValuePair<AudioClip, float>> oneShots = new List<KeyValuePair<AudioClip, float>>();

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }
	}

	public class Animation : Behaviour {
		// the clips played or queued, in order
		public List<string> queued = new List<string>();
		/// <summary>
		/// Play always returns true and only records the name, while Unity returns false when the
		/// named clip cannot be played.
		/// </summary>
		public bool Play(string clip) { queued.Clear(); queued.Add(clip); return true; }
		public void PlayQueued(string clip) { queued.Add(clip); }
		public void Stop() { queued.Clear(); }
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
	}

	public class Light : Behaviour {
		public Color color = Color.white;
	}

	public class Material : Object {
		public Texture mainTexture;
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[2];
		public Color startColor, endColor;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public enum TextureFormat { ARGB32, RGB24, RGBA32 }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object {
		public int width;
		public int height;
		public FilterMode filterMode;
		internal Color[] pixels;
		internal void Size(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { Size(width, height); }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { Size(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Size(width, height); }

		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }

		// copies from RenderTexture.active
		public void ReadPixels(Rect source, int destX, int destY) {
			// With RenderTexture.active null this stub throws, while Unity then reads from the
			// screen.
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					pixels[(destY + y) * width + destX + x] = RenderTexture.active.pixels[((int)source.y + y) * RenderTexture.active.width + (int)source.x + x];
		}

		public void Apply() {}

		// a real PNG: 8-bit RGBA, unfiltered rows, zlib deflate
		public byte[] EncodeToPNG() {
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
				for (int y = height - 1; y >= 0; y--) {
					z.WriteByte(0);
					for (int x = 0; x < width; x++) {
						Color c = pixels[y * width + x];
						z.Write(new byte[] { Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a) });
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			BigEndian(header, 0, width); BigEndian(header, 4, height);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// reads the picture's size from its PNG header
		public bool LoadImage(byte[] data) {
			// Only the width and height are read from a PNG header, the pixels stay cleared and a
			// JPEG gives false, while Unity decodes a PNG or JPEG into the texture.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			Size((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
			return true;
		}

		static byte Byte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }
		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data) {
			byte[] head = new byte[8];
			BigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
			}
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)~crc);
			s.Write(head); s.Write(data); s.Write(tail);
		}
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;
		/// <summary>
		/// The pivot and pixelsPerUnit are ignored here, while Unity stores them on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) {
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			return s;
		}
	}

	public class Camera : Behaviour {
		public RenderTexture targetTexture;
		public Color backgroundColor = Color.black;
		public bool orthographic;
		public float fieldOfView = 60f;

		// the first active camera tagged MainCamera
		public static Camera main {
			get {
				// This does not check that the Camera component is enabled, while Unity returns
				// only an enabled camera tagged MainCamera.
				GameObject g = Host.scene.Find(o => o.tag == "MainCamera" && o.activeInHierarchy && !o.destroyed && o.GetComponent<Camera>() != null);
				return g == null ? null : g.GetComponent<Camera>();
			}
		}

		// nothing is drawn: the target is filled with the background colour, and the scripts on
		// each active object with an enabled Renderer hear OnWillRenderObject, as in Unity
		public void Render() {
			if (targetTexture != null) Array.Fill(targetTexture.pixels, backgroundColor);
			foreach (GameObject g in Host.scene.ToArray()) {
				Renderer r = g.GetComponent<Renderer>();
				if (r == null || !r.enabled || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) Host.Invoke((MonoBehaviour)c, "OnWillRenderObject");
			}
		}
	}
}
