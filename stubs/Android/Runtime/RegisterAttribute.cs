// Stand-in for Xamarin.Android's Android.Runtime.RegisterAttribute: the Java name (and JNI signature) a binding type or member stands for.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; private set; }

        public string Signature { get; private set; }

        public string Connector { get; private set; }

        public bool DoNotGenerateAcw { get; set; }
    }
}
