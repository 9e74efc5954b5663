/*
 * Names which output a rendering produces: Excel, HTML or both.
 */
namespace WelmeTro
{
    public enum RenderingType
    {
        ExcelRendering,
        HtmlRendering,
        Both
    }
}
