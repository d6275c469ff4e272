// Stand-in for the SecureTypeForUnity plug-in: SecureInt (the real one obfuscates the value in memory; this one holds it plainly).
using System;

namespace SecureTypeForUnity
{
    [Serializable]
    public struct SecureInt : SecureTypeBase, IEquatable<SecureInt>, IComparable<SecureInt>
    {
        private readonly int value;

        private SecureInt(int value)
        {
            this.value = value;
        }

        public static implicit operator SecureInt(int value) { return new SecureInt(value); }
        public static implicit operator int(SecureInt secure) { return secure.value; }
        public static implicit operator uint(SecureInt secure) { return (uint)secure.value; }

        public int CompareTo(SecureInt other) { return value.CompareTo(other.value); }
        public bool Equals(SecureInt other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is SecureInt other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}
