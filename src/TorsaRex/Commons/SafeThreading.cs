/*
 * Wraps a delegate so that a method of an instance can be handed to a thread. Each class stores
 * one delegate, and its forwarding method calls it, passing the thread's argument in the
 * parameterized case.
 */
using System.Threading;

namespace TorsaRex.Commons
{
    public class SafeThreading
    {
        private ThreadStart threadMethod;

        public SafeThreading(ThreadStart threadMethod)
        {
            this.threadMethod = threadMethod;
        }

        public void ThreadStart()
        {
            threadMethod();
        }
    }    
    
    public class SafeParameterizedThreading
    {
        private ParameterizedThreadStart parametrizedThreadMethod;

        public SafeParameterizedThreading(ParameterizedThreadStart parametrizedThreadMethod)
        {
            this.parametrizedThreadMethod = parametrizedThreadMethod;
        }

        public void ParameterizedThreadStart(object obj)
        {
            parametrizedThreadMethod(obj);
        }
    }
}
