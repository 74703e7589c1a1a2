/*
 * Attribute for properties that gives a CSV column name and an order number. Both are set by the
 * constructor and cannot change afterward.
 */
using System;

namespace UpgradeHelper.MigrationReadiness
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CSVFieldAttribute : Attribute
    {
        public string CSVName { get; private set; }
        public int FieldOrder { get; private set; }

        public CSVFieldAttribute(string name, int order)
        {
            CSVName = name;
            FieldOrder = order;
        }
    }
}
