namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
    }
}
