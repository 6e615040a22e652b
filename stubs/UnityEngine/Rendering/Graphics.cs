// Stand-in for UnityEngine's Graphics, SystemInfo, RenderSettings and GUILayout: image effects and immediate GUI draw nothing here.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }

        // A stable id for this machine and user, as the engine gives one per device.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class GUILayout
    {
        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static void Space(float pixels)
        {
        }
    }

    public sealed class GUILayoutOption
    {
    }
}
