/*
 * Lists three display orientations: portrait, landscape and general.
 */
namespace BLL
{
    public enum DisplayMode
    {
        Portrait,
        Landscape,
        General
    }
}
