/*
 * Base for tips-layer windows used as singletons; Instance and DeleteInstance forward to
 * UISingletonHelper for the derived type T.
 */
namespace CYDATO
{
    public abstract class TipsSingleton<T> : UITipsWindowBase where T: class, new()
    {
        protected TipsSingleton()
        {
        }

        public static T Instance
        {
            get
            {
                return UISingletonHelper<T>.Instance;
            }
        }

        public static void DeleteInstance()
        {
            UISingletonHelper<T>.DeleteInstance();
        }
    }
}
