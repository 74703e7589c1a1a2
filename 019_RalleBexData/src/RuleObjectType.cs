/*
 * Lists the object classes a rule can target, with upper-case aliases.
 */
using System;

namespace RalleBex.Data
{
    public enum RuleObjectType { Any, Person, Vehicle, Object, Face, FIREARM, HUMAN = Person, VEHICLE = Vehicle, UNKNOWN = Object }
}
