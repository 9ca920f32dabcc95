using System;

namespace Landalin.Calberix.GreenUp.Annotations
{
    /// <summary>
    ///     Indicates that the value of the marked element could never be <c>null</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class NotNullAttribute : Attribute { }

    /// <summary>
    ///     Indicates that the value of the marked element could be <c>null</c> sometimes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class CanBeNullAttribute : Attribute { }

    /// <summary>
    ///     Indicates that the method is used to notify that some property value changed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute() { }

        public NotifyPropertyChangedInvocatorAttribute(string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
    }

    /// <summary>
    ///     Indicates how method, constructor invocation, or property access
    ///     over collection type affects the contents of the collection.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>Method does not use or modify content of the collection.</summary>
        None = 0,

        /// <summary>Method only reads content of the collection but does not modify it.</summary>
        Read = 1,

        /// <summary>Method can change content of the collection but does not add new elements.</summary>
        ModifyExistingContent = 2,

        /// <summary>Method can add new elements to the collection.</summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    /// <summary>
    ///     Specifies the kind of implicit use of a symbol.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        ///     Only entity marked with attribute considered used
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        ///     Indicates implicit access to a member
        /// </summary>
        Access = 1,

        /// <summary>
        ///     Indicates implicit assignment to a member
        /// </summary>
        Assign = 2,

        /// <summary>
        ///     Indicates implicit instantiation of a type with fixed constructor signature.
        ///     That means any unused constructor parameters won't be reported as such
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        ///     Indicates implicit instantiation of a type
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    ///     Specifies what is considered used implicitly when a symbol is marked.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        ///     Only the marked symbol itself
        /// </summary>
        Default = Itself,

        /// <summary>
        ///     The marked symbol itself
        /// </summary>
        Itself = 1,

        /// <summary>
        ///     Members of the marked symbol
        /// </summary>
        Members = 2,

        /// <summary>
        ///     The marked symbol and its members
        /// </summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    ///     Specifies the condition that should be checked inside an assertion method.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>Condition is checked to be <c>true</c>.</summary>
        IS_TRUE = 0,

        /// <summary>Condition is checked to be <c>false</c>.</summary>
        IS_FALSE = 1,

        /// <summary>Condition is checked to be <c>null</c>.</summary>
        IS_NULL = 2,

        /// <summary>Condition is checked to be <c>not null</c>.</summary>
        IS_NOT_NULL = 3
    }
}
