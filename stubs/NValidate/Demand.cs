// Stand-in for the NValidate argument checking library, which is not served here.
// Demand.That(value, name) gives a demand whose checks throw exceptions that name the value.
using System;
using NValidate.Framework;

namespace NValidate
{
    public static class Demand
    {
        public static ObjectDemand That(object value, string name)
        {
            return new ObjectDemand(value, name);
        }

        public static IntegerDemand That(int value, string name)
        {
            return new IntegerDemand(value, name);
        }
    }
}

namespace NValidate.Framework
{
    public class ObjectDemand
    {
        private readonly object m_value;
        private readonly string m_strName;

        public ObjectDemand(object value, string name)
        {
            m_value = value;
            m_strName = name;
        }

        public ObjectDemand IsNotNull()
        {
            if (m_value == null)
                throw new ArgumentNullException(m_strName);
            return this;
        }
    }

    public class IntegerDemand
    {
        private readonly int m_iValue;
        private readonly string m_strName;

        public IntegerDemand(int value, string name)
        {
            m_iValue = value;
            m_strName = name;
        }

        public IntegerDemand IsGreaterThanOrEqualTo(int minimum)
        {
            if (m_iValue < minimum)
                throw new ArgumentOutOfRangeException(m_strName, m_iValue, m_strName + " must be at least " + minimum);
            return this;
        }
    }
}
