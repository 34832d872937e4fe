/*
 * Lists the two join kinds, Inner and Left.
 */
namespace Converter2010.Presenter.Interfaces
{
    public enum JoinType
    {
        Inner,
        Left
    }
    
}
