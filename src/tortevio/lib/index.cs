/*
 * Declares a public class with one public method that takes no arguments and does nothing.
 */
namespace tortevio.lib
{
    public class index
    {

        public void intdexString()
        {
        }


    }
}
