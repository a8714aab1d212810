/*
 * Attribute for methods, properties, classes, constructors, fields and events that may repeat and
 * is inherited; its two flags have no logic.
 */
using System;

namespace BelriNo.Models
{
     [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Event,
     AllowMultiple = true, Inherited = true)]
     internal class PreserveAttribute : System.Attribute
     {
          public bool AllMembers;
          public bool Conditional;
     }
}
