// Stand-in for Unity's engine: UnityEngine.SystemInfo, DeviceType and NPOTSupport. The answers describe the
// stand-in device, a plain Android phone with an OpenGL ES 2.0 GPU that supports what the scripts ask about;
// its unique identifier is made from this machine's identity, so it is the same on every run here.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string s_deviceUniqueIdentifier;

		// Like Unity's on Android: 32 hexadecimal digits of an MD5 hash of the device's identity.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_deviceUniqueIdentifier == null)
				{
					string identity = Environment.MachineName;
					try
					{
						if (File.Exists("/etc/machine-id"))
							identity = File.ReadAllText("/etc/machine-id").Trim() + "/" + identity;
					}
					catch (IOException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}
					byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(identity));
					StringBuilder sb = new StringBuilder(32);
					foreach (byte b in hash)
						sb.Append(b.ToString("x2"));
					s_deviceUniqueIdentifier = sb.ToString();
				}
				return s_deviceUniqueIdentifier;
			}
		}

		public static string deviceModel { get { return "Stand-in Phone"; } }
		// What Unity's Android player answers: the device has no user-given name.
		public static string deviceName { get { return "<unknown>"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string processorType { get { return "ARMv7 VFPv3 NEON"; } }
		public static int processorCount { get { return 4; } }
		public static int systemMemorySize { get { return 2048; } }

		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
		public static string graphicsDeviceVendor { get { return "Stand-in"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
		public static int graphicsMemorySize { get { return 256; } }
		// Unity answers -1 when the fill rate is not known.
		public static int graphicsPixelFillrate { get { return -1; } }
		// OpenGL ES 2.0 is Shader Model 3.0 to Unity.
		public static int graphicsShaderLevel { get { return 30; } }
		public static int maxTextureSize { get { return 4096; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
		public static int supportedRenderTargetCount { get { return 1; } }

		public static bool supports3DTextures { get { return false; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supportsGyroscope { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsInstancing { get { return false; } }
		public static bool supportsLocationService { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static int supportsStencil { get { return 1; } }
		public static bool supportsVertexPrograms { get { return true; } }
		public static bool supportsVibration { get { return true; } }

		// The device renders into every format of RenderTextureFormat.
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
		{
			return Enum.IsDefined(typeof(RenderTextureFormat), format);
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1
	}

	public enum NPOTSupport
	{
		None = 0,
		Full = 2
	}
}
