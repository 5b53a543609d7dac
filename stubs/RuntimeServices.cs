// Replacement for the Boo runtime's Boo.Lang.Runtime.RuntimeServices, which no registry here serves:
// only the members that PlayerFootsteps calls.
namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string lhs, string rhs)
        {
            return lhs + rhs;
        }

        public static string op_Addition(string lhs, int rhs)
        {
            return lhs + rhs;
        }

        public static bool EqualityOperator(object lhs, object rhs)
        {
            return Equals(lhs, rhs);
        }
    }
}
