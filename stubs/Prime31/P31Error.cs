// Stand-in for Prime31's P31Error: the error that a plugin's failure events carry, with the
// message the native side gave.
namespace Prime31
{
    public class P31Error
    {
        public P31Error(string message)
        {
            this.message = message;
        }

        public string message { get; private set; }

        public override string ToString()
        {
            return message;
        }
    }
}
