// Stand-in for the protection tool's runtime that was injected into the shipped UI library
// (string table and start-up hooks). It never decodes anything: every id gives a placeholder.
namespace d
{
    public static class ay
    {
        public static string avu(int id)
        {
            return "s" + id;
        }

        public static bool avt(int id)
        {
            return true;
        }
    }

    public static class IntegrityGuard
    {
        public static string avu(int id)
        {
            return "s" + id;
        }
    }
}

namespace f
{
    public static class bc
    {
        public static void SLV0fFIsptsZtjvFft17()
        {
        }
    }
}
