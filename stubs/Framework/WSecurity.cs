// Stand-in declarations of the framework namespace WSecurity (skeleton).
namespace WSecurity
{
    public partial class CSecurity
    {
    }
}
