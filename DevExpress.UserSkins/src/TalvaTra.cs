/*
 * Three read-only properties each return a new two-element array pairing a skin name with a
 * lowercase, dot-ended prefix; they share no state.
 */
namespace DevExpress.UserSkins
{
    public class TalvaTra
    {
        public string[] SkinInfo1

        {
            get
            {
                // All three arrays keep one order: name first, prefix second.
                return new string[] { "Ixnenex_Blue1", "ixnenex_blue1." };
            }
        }
        public string[] SkinInfo2

        {
            get
            {
                return new string[] { "Ixnenex_Black1", "ixnenex_black1." };
            }
        }
        public string[] SkinInfo3

        {
            get
            {
                return new string[] { "Ixnenex_Gray1", "ixnenex_gray1." };
            }
        }

    }
}
