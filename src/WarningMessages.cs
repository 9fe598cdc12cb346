/*
 * Shared warning texts. Because they are const strings, their values are copied into each calling
 * assembly at compile time, so changing a text requires rebuilding its callers.
 */
using System;

public static class WarningMessages
{
    public const string ObjectExistsInCell = "Object exists in Cell";
    public const string ObjectIsNotNull = "Child Object is not NULL";
    public const string ScorableMismatch = "IScorable implementation does not match ObjectType";
    public const string DefaultStrategyConfigurationForUnknownType = "In Configurator is installed Default Strategy Pattern Implementation"; 
}
