// Stands in for Unity: Animator (parameters and a current state; no controller data is read), AnimatorStateInfo, RuntimeAnimatorController.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int shortNameHash;

        // Matches the full path ("Layer.State") or the short state name, as Unity does.
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == fullPathHash || h == shortNameHash;
        }
    }

    // A plain state machine: Play(state) enters that state, and SetTrigger(name) both sets the trigger
    // (kept set) and enters the state of the same name.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();
        string state = "Base Layer.Entry";

        public void SetBool(string name, bool value) { bools[name] = value; }
        // A set trigger reads true through GetBool, as in Unity.
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) ? v : triggers.Contains(name); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Play(name);
        }

        // stateName is "State" (on the base layer) or a full "Layer.State" path.
        public void Play(string stateName) { Play(stateName, -1); }

        public void Play(string stateName, int layer)
        {
            state = stateName.Contains('.') ? stateName : "Base Layer." + stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string shortName = state.Substring(state.LastIndexOf('.') + 1);
            int full = StringToHash(state);
            return new AnimatorStateInfo
            {
                fullPathHash = full,
                shortNameHash = StringToHash(shortName)
            };
        }

        // CRC-32 of the UTF-8 name, as Unity's hash.
        public static int StringToHash(string name)
        {
            return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name));
        }
    }

    internal static class Crc32
    {
        static readonly uint[] table = BuildTable();

        static uint[] BuildTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        public static uint Compute(byte[] data, int offset = 0, int count = -1)
        {
            if (count < 0) count = data.Length - offset;
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
