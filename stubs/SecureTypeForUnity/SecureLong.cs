// Stand-in for the SecureTypeForUnity plug-in: SecureLong (the real one obfuscates the value in memory; this one holds it plainly).
using System;

namespace SecureTypeForUnity
{
    [Serializable]
    public struct SecureLong : SecureTypeBase, IEquatable<SecureLong>
    {
        private readonly long value;

        private SecureLong(long value)
        {
            this.value = value;
        }

        public static implicit operator SecureLong(long value) { return new SecureLong(value); }
        public static implicit operator long(SecureLong secure) { return secure.value; }

        public bool Equals(SecureLong other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is SecureLong other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}
