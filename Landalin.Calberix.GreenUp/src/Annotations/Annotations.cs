#pragma warning disable 1591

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

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a parameter of an attribute,
    /// indicates that this parameter is an MVC action name.
    /// </summary>
    /// <example><code>
    /// [ActionName("Foo")]
    /// public ActionResult Login(string returnUrl) {
    ///   ViewBag.ReturnUrl = Url.Action("Foo"); // OK
    ///   return RedirectToAction("Bar"); // Error: Cannot resolve action
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class AspMvcActionSelectorAttribute : Attribute { }

    /// <summary>
    /// Sets no fixed name when built with the parameterless constructor, and Name then stays null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class HtmlElementAttributesAttribute : Attribute
    {
        /// <summary>
        /// Leaves Name unassigned (null); anything that reads this attribute must handle a missing
        /// name.
        /// </summary>
        public HtmlElementAttributesAttribute() { }
        /// <summary>
        /// NotNull is only an annotation and the constructor does no null check, so a null argument
        /// is stored as is.
        /// </summary>
        public HtmlElementAttributesAttribute([NotNull] string name)
        {
            Name = name;
        }

        /// <summary>
        /// Marked CanBeNull because the parameterless constructor never assigns it.
        /// </summary>
        [CanBeNull]
        public string Name { get; private set; }
    }

    /// <summary>
    /// HTML attribute value attribute.
    /// Use this attribute to mark a string value that has a meaning of HTML attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class HtmlAttributeValueAttribute : Attribute
    {
        /// <summary>
        /// There is no parameterless constructor, so every use must give a name.
        /// </summary>
        public HtmlAttributeValueAttribute([NotNull] string name)
        {
            Name = name;
        }

        /// <summary>
        /// Meant to be non-null, but nothing in the constructor enforces it.
        /// </summary>
        [NotNull]
        public string Name { get; private set; }
    }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a parameter of an attribute,
    /// indicates that this parameter, or part of its field or property, is an MVC Razor section name
    /// Can be used with string literal, Field, Method
    /// </summary>
    /// <example><code>
    /// [RazorSection("header")]
    /// public void RenderBody(string header) {
    ///   Write("&lt;header&gt;" + header + "&lt;/header&gt;");
    /// }
    /// 
    /// public void UseTest() {
    ///   RenderBody("foo"); // OK
    ///   RenderBody("bar"); // Error: Cannot resolve section name
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class RazorSectionAttribute : Attribute { }

    /// <summary>
    /// Indicates how method, constructor invocation or property access
    /// over collection type affects the contents of the collection
    /// Use <see cref="CollectionAccessType"/> to specify the access type
    /// </summary>
    /// <example>
    /// Using this attribute for custom wrappers similar to
    /// <see cref="System.Collections.Generic.ICollection{T}.Add(T)"/>:
    /// <code>
    /// [CollectionAccess(CollectionAccessType.CollectionWrite)]
    /// public void MyAdd(object element) { collection.Add(element); }
    /// MyListAdd(myList, element); // Warning: the collection is accessed to be modified and never used
    /// 
    /// Using CollectionAccess(CollectionAccessType.Read) for GetCount
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
    public sealed class CollectionAccessAttribute : Attribute
    {
        /// <summary>
        /// The access kind is fixed when the attribute is created, because the setter is private.
        /// </summary>
        public CollectionAccessAttribute(CollectionAccessType collectionAccessType)
        {
            CollectionAccessType = collectionAccessType;
        }

        public CollectionAccessType CollectionAccessType { get; private set; }
    }

    /// <summary>
    /// Method with this attribute works as an assertion: its parameters are checked
    /// at the runtime for the specific conditions
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AssertionMethodAttribute : Attribute { }

    /// <summary>
    /// Parameter with this attribute states the condition to test if it is false
    /// if the method is used as assertion
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AssertionConditionAttribute : Attribute
    {
        /// <summary>
        /// The condition kind is fixed at construction, and the private setter keeps it from
        /// changing afterwards.
        /// </summary>
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            ConditionType = conditionType;
        }

        public AssertionConditionType ConditionType { get; private set; }
    }

    /// <summary>
    /// Any use gives a compiler warning that points to the contract-annotation form.
    /// </summary>
    [Obsolete("Use [ContractAnnotation('=> halt')] instead")]
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TerminatesProgramAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LinqTunnelAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NoEnumerationAttribute : Attribute { }


    /// <summary>
    /// Indicates that the marked parameter is a regular expression pattern
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RegexPatternAttribute : Attribute { }

    /// <summary>
    /// Has no members; only its presence on the type carries meaning.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class NoReorderAttribute : Attribute { }

    /// <summary>
    /// Make possible for Xaml to write element content directly without "p-j:ItemsControl.Items" syntax
    /// eg: 
    /// <![CDATA[
    /// <p-j:DropDownList x:Name="TityList" DisplayMemberPath="Name" SelectedValuePath="Value">
    ///    <DropDownListItem Value="0">test0</DropDownListItem>
    ///    <DropDownListItem Value="1">test1</DropDownListItem>
    /// </p:DropDownList>
    /// ]]>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlItemsControlAttribute : Attribute { }

    /// <summary>
    /// Make possible for Xml bindings to use an ItemsControl as an ItemBinding directly
    /// Use only on the Property Items of an ItemsControl
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class XamlItemBindingOfItemsControlAttribute : Attribute { }

    /// <summary>
    /// AllowMultiple lets one class map several child tags, one attribute instance per tag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class AspChildControlTypeAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are stored without checks; NotNull only records the expectation.
        /// </summary>
        public AspChildControlTypeAttribute([NotNull] string tagName, [NotNull] Type controlType)
        {
            TagName = tagName;
            ControlType = controlType;
        }

        [NotNull]
        public string TagName { get; private set; }

        [NotNull]
        public Type ControlType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class AspDataFieldAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class AspDataFieldsAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspMethodPropertyAttribute : Attribute { }

    /// <summary>
    /// Repeatable, so a class lists each required attribute name in its own instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class AspRequiredAttributeAttribute : Attribute
    {
        public AspRequiredAttributeAttribute([NotNull] string attribute)
        {
            Attribute = attribute;
        }

        [NotNull]
        public string Attribute { get; private set; }
    }

    /// <summary>
    /// Has no parameterless constructor, so the flag must always be given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspTypePropertyAttribute : Attribute
    {
        public bool CreateConstructorReferences { get; private set; }

        public AspTypePropertyAttribute(bool createConstructorReferences) {
            CreateConstructorReferences = createConstructorReferences;
        }
    }

    /// <summary>
    /// Assembly-level and repeatable, so each namespace is declared with its own attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorImportNamespaceAttribute : Attribute
    {
        public RazorImportNamespaceAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }

    /// <summary>
    /// Assembly-level and repeatable; each instance pairs a type name with a field name, both kept
    /// as plain strings and not resolved here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorInjectionAttribute : Attribute
    {
        public RazorInjectionAttribute([NotNull] string type, [NotNull] string fieldName)
        {
            Type = type;
            FieldName = fieldName;
        }

        [NotNull]
        public string Type { get; private set; }

        [NotNull]
        public string FieldName { get; private set; }
    }

    /// <summary>
    /// Repeatable at assembly level, with one directive string per instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorDirectiveAttribute : Attribute
    {
        public RazorDirectiveAttribute([NotNull] string directive)
        {
            Directive = directive;
        }

        [NotNull]
        public string Directive { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorHelperCommonAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RazorLayoutAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteLiteralMethodAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteMethodAttribute : Attribute {}

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RazorWriteMethodParameterAttribute : Attribute {}

}
