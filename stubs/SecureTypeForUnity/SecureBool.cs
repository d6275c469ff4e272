// Stand-in for the SecureTypeForUnity plug-in: SecureBool (the real one obfuscates the value in memory; this one holds it plainly).
using System;

namespace SecureTypeForUnity
{
    [Serializable]
    public struct SecureBool : SecureTypeBase, IEquatable<SecureBool>
    {
        private readonly bool value;

        private SecureBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator SecureBool(bool value) { return new SecureBool(value); }
        public static implicit operator bool(SecureBool secure) { return secure.value; }

        public bool Equals(SecureBool other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is SecureBool other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}
