// Stand-in for the protection tool's runtime that was injected into the shipped program
// (its string table w.ResourceStrings and its start-up hook y.AppBootstrap). Nothing is decoded:
// every id gives a placeholder, never the text.
namespace w
{
    public static class ResourceStrings
    {
        public static string bfv(int id)
        {
            return "s" + id;
        }

        public static string GetString(int id)
        {
            return "s" + id;
        }

        public static string Get(int id)
        {
            return "s" + id;
        }

        public static bool bfu(int id)
        {
            return true;
        }
    }
}

namespace y
{
    public static class AppBootstrap
    {
        public static void SLV0fFIsptsZtjvFft17()
        {
        }
    }
}
