// Stand-in for the SecureTypeForUnity plug-in: SecureTypeBase, the common type of its value wrappers.
namespace SecureTypeForUnity
{
    public interface SecureTypeBase
    {
    }
}
