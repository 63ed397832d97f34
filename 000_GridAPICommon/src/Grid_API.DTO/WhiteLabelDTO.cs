/*
 * Holds a firm's branding: a logo, a font colour and a template colour.
 */
namespace Grid_API.DTO
{
    public class WhiteLabelDTO
    {
        public string FirmLogo { get; set; }
        public string Font_Color { get; set; }
        public string Template_Color { get; set; }
    }
}
