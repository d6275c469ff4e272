// Stand-in for the SecureTypeForUnity plug-in: SecureFloat (the real one obfuscates the value in memory; this one holds it plainly).
using System;

namespace SecureTypeForUnity
{
    [Serializable]
    public struct SecureFloat : SecureTypeBase, IEquatable<SecureFloat>
    {
        private readonly float value;

        private SecureFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator SecureFloat(float value) { return new SecureFloat(value); }
        public static implicit operator float(SecureFloat secure) { return secure.value; }

        public bool Equals(SecureFloat other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is SecureFloat other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}
