/*
 * Recolours renderer materials that expose a hue-rotation colour matrix, and picks a team colour
 * shift. ShiftColors reads the shift vector as x = hue angle in degrees, y = s and z = v, then
 * writes nine coefficients through ChangeMaterial to each eligible material. ChangeMaterial uses
 * the standard luma weights 0.299, 0.587 and 0.114. For shift 0, s 1 and v 1, _Rr, _Gg and _Bb
 * come out 1 and the other coefficients 0 or -0.001.
 */
using UnityEngine;


namespace Core.FogOfWar.Faders
{
    public static class ColorShift {
        private const float S = 2.6f;
        private const float V = 1.05f;

        public static void ShiftColors(Vector3 shift, Renderer[] renderers)
        {
            // A null array is ignored, but each renderer in it must be non-null.
            if (renderers == null) return;

            foreach (var r in renderers)
                ShiftColors(shift, r);
        }

        public static void ShiftColors(Vector3 shift, Renderer r)
        {
            // Particle systems, renderers named "shadow" and the FogOfWarMask sorting layer are
            // never recoloured.
            if (r.GetComponent<ParticleSystem>() != null) return;
            if (r.name == "shadow") return;
            if (r.sortingLayerName == "FogOfWarMask") return;

            ChangeMaterial(r.material, shift.x, shift.y, shift.z);
            foreach (var m in r.materials)
                ChangeMaterial(m, shift.x, shift.y, shift.z);
        }

        /// <summary>
        /// Team0 gets blue, or darkBlue when not the local player; every other team gets orange or
        /// darkOrange.
        /// </summary>
        public static Vector3 GetColorShift(Team team, bool isLocalPlayer)
        {
            int teamIndex = team.Equals(Team.Team0) ? 0 : 1;

            var c = new Vector3(0, 1, 1);
            if (teamIndex == 0)
            {
                c = blue;
                if (!isLocalPlayer)
                    c = darkBlue;
            }
            else if (teamIndex == 1)
            {
                c = orange;
                if (!isLocalPlayer)
                    c = darkOrange;
            }
            else if (teamIndex < 0)
            {
                return red;
            }

            return c;
        }

        public static void ChangeMaterial(Material material, float shift, float s = ColorShift.S, float v = ColorShift.V)
        {
            // Materials without _Ret are skipped, so shaders without these coefficients are left
            // untouched.
            if (!material.HasProperty("_Ret")) return;

            // Example with the defaults S 2.6 and V 1.05 at shift 0: VSU = 2.73 and VSW = 0, so
            // _Rr = 0.31395 + 1.91373 ≈ 2.228.
            float VSU = v * s * Mathf.Cos(shift * Mathf.Deg2Rad);
            float VSW = v * s * Mathf.Sin(shift * Mathf.Deg2Rad);

            material.SetFloat("_Rr", 0.299f * v + 0.701f * VSU + 0.168f * VSW);
            material.SetFloat("_Rg", 0.587f * v - 0.587f * VSU + 0.330f * VSW);
            material.SetFloat("_Rb", 0.114f * v - 0.114f * VSU - 0.497f * VSW);
            
            material.SetFloat("_Gr", 0.299f * v - 0.299f * VSU - 0.328f * VSW);
            material.SetFloat("_Gg", 0.587f * v + 0.413f * VSU + 0.035f * VSW);
            material.SetFloat("_Gb", 0.114f * v - 0.114f * VSU + 0.292f * VSW);
            
            material.SetFloat("_Br", 0.299f * v - 0.300f * VSU + 1.250f * VSW);
            material.SetFloat("_Bg", 0.587f * v - 0.588f * VSU - V * VSW);
            material.SetFloat("_Bb", 0.114f * v + 0.886f * VSU - 0.203f * VSW);
        }

        private static Vector3 blue = new Vector3(0, 1, 1);
        private static Vector3 darkBlue = new Vector3(-9, 1.2f, 1.53f);

        private static Vector3 red = new Vector3(219, 2.3f, 0.65f);

        private static Vector3 orange = new Vector3(168, 1.5f, 1.26f);
        private static Vector3 darkOrange = new Vector3(160, 1.4f, 1.9f);
    }
}
