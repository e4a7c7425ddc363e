/*
 * Maps four database tables onto Entity Framework object-context classes: a context exposing the
 * Users, Addresses, Messages and ContactReasons sets, plus one entity class per table, linked by
 * the three relationships declared at assembly level above the namespace. Each mapped setter
 * reports the change before and after storing the value, which is how an attached context learns
 * what to write back. Message adds behaviour on top of the mapping: the Name setter fills a
 * private error dictionary that the string indexer reads, Validate checks the subject and body and
 * then queries for an earlier message, ContactReasonsList builds a drop-down from cached reasons,
 * and Save and EmailAlradyExists do their own persistence. Every method here that reaches the
 * database opens its own MvcDemoEntities and disposes it when the using block ends, so no context
 * or tracked state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Metadata.Edm;
using HelloWorld.Code.DataAccess;

[assembly: EdmSchemaAttribute()]
[assembly: EdmRelationshipAttribute("MvcDemoModel", "FK_Users_BillingAddresse", "Address", RelationshipMultiplicity.ZeroOrOne, typeof(Address), "User", RelationshipMultiplicity.Many, typeof(User))]
[assembly: EdmRelationshipAttribute("MvcDemoModel", "FK_Users_ShippingAddresses", "Address", RelationshipMultiplicity.ZeroOrOne, typeof(Address), "User", RelationshipMultiplicity.Many, typeof(User))]
[assembly: EdmRelationshipAttribute("MvcDemoModel", "FK_Messages_ContactReasons", "ContactReasons", RelationshipMultiplicity.ZeroOrOne, typeof(ContactReason), "Messages", RelationshipMultiplicity.Many, typeof(Message), true)]

namespace HelloWorld.Code.DataAccess
{
    public partial class MvcDemoEntities : ObjectContext
    {
        /// <summary>
        /// The first argument names the connection string entry to read from configuration; the
        /// second is the entity container name that the set names below ("Users", "Addresses" and
        /// so on) are resolved against.
        /// </summary>
        public MvcDemoEntities() : base("name=MvcDemoEntities", "MvcDemoEntities")
        {
        }

        /// <summary>
        /// Each get calls CreateObjectSet again, so callers receive a new ObjectSet wrapper each
        /// time; they all belong to this one context and share its tracked entities.
        /// </summary>
        public ObjectSet<User> Users
        {
            get { return base.CreateObjectSet<User>("Users"); }
        }

        public ObjectSet<Address> Addresses
        {
            get { return base.CreateObjectSet<Address>("Addresses"); }
        }

        public ObjectSet<Message> Messages
        {
            get { return base.CreateObjectSet<Message>("Messages"); }
        }

        public ObjectSet<ContactReason> ContactReasons
        {
            get { return base.CreateObjectSet<ContactReason>("ContactReasons"); }
        }

        /// <summary>
        /// Marks the address as Added in this context; nothing reaches the database until
        /// SaveChanges is called on the same instance.
        /// </summary>
        public void AddToAddresses(Address address)
        {
            base.AddObject("Addresses", address);
        }
    }

    /// <summary>
    /// Mapped to the model's User type; it sits on the many side of two separate zero-or-one
    /// associations to Address, one for billing and one for shipping, so one address can serve many
    /// users in either role.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MvcDemoModel", Name="User")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class User : EntityObject
    {
        /// <summary>
        /// Backing field for the entity key; EntityKeyProperty=true below is what makes UserId the
        /// identity the context uses to track this row.
        /// </summary>
        private Int32 _UserId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public Int32 UserId
        {
            get { return _UserId; }
            set
            {
                // The key setter skips the change notifications when the value is the same, so
                // assigning the current key again is a no-op; the non-key setters below notify on
                // every assignment, even one that leaves the value unchanged.
                if (_UserId != value)
                {
                    ReportPropertyChanging("UserId");
                    _UserId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("UserId");
                }
            }
        }
        private String _UserName;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String UserName
        {
            get { return _UserName; }
            set
            {
                // With nullable set to false, SetValidValue rejects a null string, so UserName
                // must always be assigned a value before it is stored.
                ReportPropertyChanging("UserName");
                _UserName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("UserName");
            }
        }
        private String _Password;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String Password
        {
            get { return _Password; }
            set
            {
                ReportPropertyChanging("Password");
                _Password = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Password");
            }
        }
        /// <summary>
        /// Stored as a plain integer; nothing in this file gives meaning to particular values.
        /// </summary>
        private Int32 _Role;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public Int32 Role
        {
            get { return _Role; }
            set
            {
                ReportPropertyChanging("Role");
                _Role = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Role");
            }
        }

        /// <summary>
        /// Excluded from XML and SOAP serialization but kept for data-contract serialization; the
        /// value is read from and written to the relationship manager, not a field.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MvcDemoModel", "FK_Users_BillingAddresse", "Address")]
        public Address BillingAddress
        {
            // Reading .Value returns only what the context has already loaded or attached; it does
            // not show a related address that has not been loaded.
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Address>("MvcDemoModel.FK_Users_BillingAddresse", "Address").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Address>("MvcDemoModel.FK_Users_BillingAddresse", "Address").Value = value; }
        }

        /// <summary>
        /// Same pattern as BillingAddress but on the shipping association, so setting one property
        /// never changes the other, even when both point to the same Address.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MvcDemoModel", "FK_Users_ShippingAddresses", "Address")]
        public Address ShippingAddress
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Address>("MvcDemoModel.FK_Users_ShippingAddresses", "Address").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Address>("MvcDemoModel.FK_Users_ShippingAddresses", "Address").Value = value; }
        }
    }

    /// <summary>
    /// Lookup entity on the one side of FK_Messages_ContactReasons; Message.ContactReasonId holds
    /// its key as a foreign key value.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MvcDemoModel", Name="ContactReason")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class ContactReason : EntityObject
    {
        private Int32 _ContactReasonId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public Int32 ContactReasonId
        {
            get { return _ContactReasonId; }
            set
            {
                if (_ContactReasonId != value)
                {
                    ReportPropertyChanging("ContactReasonId");
                    _ContactReasonId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ContactReasonId");
                }
            }
        }
        private String _ContactReasonText;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String ContactReasonText
        {
            get { return _ContactReasonText; }
            set
            {
                ReportPropertyChanging("ContactReasonText");
                _ContactReasonText = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ContactReasonText");
            }
        }
    }

    /// <summary>
    /// The MetadataType attribute points data-annotation tools at AddressMetaData for display and
    /// validation attributes, leaving these mapped properties free of them.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MvcDemoModel", Name="Address")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    [MetadataTypeAttribute(typeof(AddressMetaData))]
    public class Address : EntityObject
    {
        /// <summary>
        /// Fills only the non-nullable scalar columns, so ZipCode stays null, which its mapping
        /// allows. The returned address is detached; pass it to AddToAddresses or another context
        /// to persist it.
        /// </summary>
        public static Address CreateAddress(int addressId, string street, string city, string country)
        {
            Address address = new Address();
            address.AddressId = addressId;
            address.Street = street;
            address.City = city;
            address.Country = country;
            return address;
        }
        private Int32 _AddressId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public Int32 AddressId
        {
            get
            {
                return _AddressId;
            }
            set
            {
                // Same guard as the other key setters: no notification and no store when the key
                // is unchanged.
                if (_AddressId != value)
                {
                    ReportPropertyChanging("AddressId");
                    _AddressId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("AddressId");
                }
            }
        }
        private String _Street;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String Street
        {
            get
            {
                return _Street;
            }
            set
            {
                ReportPropertyChanging("Street");
                _Street = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Street");
            }
        }
        private String _ZipCode;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public String ZipCode
        {
            get
            {
                return _ZipCode;
            }
            set
            {
                ReportPropertyChanging("ZipCode");
                // The second argument true lets a null zip code through, matching IsNullable=true
                // on this column.
                _ZipCode = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("ZipCode");
            }
        }
        private String _City;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String City
        {
            get
            {
                return _City;
            }
            set
            {
                ReportPropertyChanging("City");
                _City = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("City");
            }
        }
        private String _Country;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String Country
        {
            get
            {
                return _Country;
            }
            set
            {
                ReportPropertyChanging("Country");
                _Country = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Country");
            }
        }

        /// <summary>
        /// Addresses reached through the billing association; the users that use this address as
        /// their billing address appear here.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("MvcDemoModel", "FK_Users_BillingAddresse", "User")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<User> Users
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<User>("MvcDemoModel.FK_Users_BillingAddresse", "User");
            }
            set
            {
                // A null assignment is ignored, so the collection can only be replaced by a real
                // EntityCollection, as when deserialization restores it through
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<User>("MvcDemoModel.FK_Users_BillingAddresse", "User", value);
                }
            }
        }

        /// <summary>
        /// The shipping counterpart of Users; a user who has the same address for both roles
        /// appears in both collections.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MvcDemoModel", "FK_Users_ShippingAddresses", "User")]
        public EntityCollection<User> Users1
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<User>("MvcDemoModel.FK_Users_ShippingAddresses", "User");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<User>("MvcDemoModel.FK_Users_ShippingAddresses", "User", value);
                }
            }
        }

        /// <summary>
        /// Not mapped and not a data member, so it is never loaded from or saved to the database
        /// and is left out of data-contract serialization; every new instance starts as true.
        /// </summary>
        private bool _isReadOnly = true;

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }
    }

    /// <summary>
    /// Besides the mapping, implements IDataErrorInfo for per-property errors and
    /// IValidatableObject for whole-object checks that may hit the database.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="MvcDemoModel", Name="Message")]
     [Serializable()]
     [DataContractAttribute(IsReference=true)]
     [MetadataTypeAttribute(typeof(MessageMetaData))]
    public class Message : EntityObject,
        System.ComponentModel.IDataErrorInfo,
        System.ComponentModel.DataAnnotations.IValidatableObject
    {
        /// <summary>
        /// Holds one message per property name; only the Name setter writes to it here, and the
        /// indexer reads it.
        /// </summary>
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        /// <summary>
        /// Assigning Name through its setter runs OnNameChanging, so a message created with a
        /// one-word name already carries a Name error. ContactReasonId is left null.
        /// </summary>
        public static Message CreateMessage(int messageId, string name, string email, string subject, string message1)
        {
            Message message = new Message();
            message.MessageId = messageId;
            message.Name = name;
            message.Email = email;
            message.Subject = subject;
            message.Message1 = message1;
            return message;
        }
        private Int32 _MessageId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public Int32 MessageId
        {
            get
            {
                return _MessageId;
            }
            set
            {
                if (_MessageId != value)
                {
                    ReportPropertyChanging("MessageId");
                    _MessageId = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("MessageId");
                }
            }
        }
        private String _Name;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // Runs before the notification and the store, so the error entry is updated for
                // the incoming value before SetValidValue checks it.
                OnNameChanging(value);
                ReportPropertyChanging("Name");
                _Name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Name");
            }
        }
        private String _Email;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String Email
        {
            get
            {
                return _Email;
            }
            set
            {
                ReportPropertyChanging("Email");
                _Email = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Email");
            }
        }
        /// <summary>
        /// Exposed foreign key of FK_Messages_ContactReasons; null means no reason chosen, a case
        /// its mapping allows.
        /// </summary>
        private Nullable<Int32> _ContactReasonId;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<Int32> ContactReasonId
        {
            get
            {
                return _ContactReasonId;
            }
            set
            {
                ReportPropertyChanging("ContactReasonId");
                _ContactReasonId = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ContactReasonId");
            }
        }
        private String _Subject;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String Subject
        {
            get
            {
                return _Subject;
            }
            set
            {
                ReportPropertyChanging("Subject");
                _Subject = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Subject");
            }
        }
        private String _Message1;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public String Message1
        {
            get
            {
                return _Message1;
            }
            set
            {
                ReportPropertyChanging("Message1");
                _Message1 = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Message1");
            }
        }

        /// <summary>
        /// Navigation to the chosen reason; assigning it through the relationship manager links the
        /// related entity, and ContactReasonId holds that entity's key as the foreign key.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("MvcDemoModel", "FK_Messages_ContactReasons", "ContactReasons")]
        public ContactReason ContactReason
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ContactReason>("MvcDemoModel.FK_Messages_ContactReasons", "ContactReasons").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ContactReason>("MvcDemoModel.FK_Messages_ContactReasons", "ContactReasons").Value = value;
            }
        }

        /// <summary>
        /// Hidden from property browsers; gives direct access to the EntityReference so callers can
        /// load or inspect the relation itself rather than its value.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<ContactReason> ContactReasonReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<ContactReason>("MvcDemoModel.FK_Messages_ContactReasons", "ContactReasons");
            }
            set
            {
                // As with the collections, null is ignored and a supplied reference is only used
                // to initialise the relationship, as happens during deserialization.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<ContactReason>("MvcDemoModel.FK_Messages_ContactReasons", "ContactReasons", value);
                }
            }
        }

        // validation
        private void OnNameChanging(string value)
        {
            // The name needs at least two words separated by spaces. "Ann Lee" splits into two
            // parts and clears the error; "Ann", "  Ann  " or an empty string gives fewer than two
            // and records it. Tabs are not separators, so "Ann\tLee" counts as one word.
            if (string.IsNullOrEmpty(value) || value.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).Length < 2)
                _errors["Name"] = "Please enter your name and surname";
            else
                _errors.Remove("Name");
        }

        /// <summary>
        /// IDataErrorInfo's object-level error; nothing in this class assigns it, so it reads null
        /// unless a caller sets it inside the class.
        /// </summary>
        public string Error { get; private set; }

        public string this[string columnName]
        {
            // An empty string means no error for that property, which is how IDataErrorInfo
            // consumers read "valid".
            get { return _errors.ContainsKey(columnName) ? _errors[columnName] : string.Empty; }
        }

        /// <summary>
        /// Yields up to two results: a subject/body clash with no member name, and a
        /// duplicate-subject result attached to "Subject". Subject and Message1 are trimmed
        /// directly, so both must be set before validation runs.
        /// </summary>
        public IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // Whitespace at either end and letter case are ignored: "Hello " and "hello" count as
            // the same text.
            if (string.Compare(Subject.Trim(),
                                Message1.Trim(),
                                StringComparison.OrdinalIgnoreCase) == 0)
            {
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("The subject and the message can't be the same.");
            }

            // A new context is opened just for this lookup and disposed once the iterator finishes
            // or is abandoned, so the query runs only when enumeration reaches this point.
            using (var context = new MvcDemoEntities())
            {
                // An earlier message with the same name and the same subject, each trimmed and
                // compared ignoring case, is enough to reject this one; only the first match is
                // fetched. Both sides are lowered, since the store drops a StringComparison and
                // compares trimmed text by case.
                var similarMessage = context.Messages.FirstOrDefault(m =>
                    m.Name.Trim().ToLower() == this.Name.Trim().ToLower()
                    && m.Subject.Trim().ToLower() == this.Subject.Trim().ToLower());


                // The match is any stored message, so a message already saved will also match
                // itself if validated again.
                if (similarMessage != null)
                {
                    yield return new System.ComponentModel.DataAnnotations.ValidationResult
                        ("A message with the same subject was previously saved in the DB.",
                        new[] { "Subject" });
                }
            }
        }

        //dynamic data
        public IEnumerable<System.Web.Mvc.SelectListItem> ContactReasonsList
        {
            get
            {
                // The "Select..." entry always comes first with an empty value. Because
                // ContactReasonId is nullable, a null id does not equal 0 and leaves it
                // unselected; only an explicit 0 selects it. The cached reasons follow, with ids
                // written in the invariant culture and the current id marked selected. The cache
                // call is told whether the current request is a POST, so an HTTP request context
                // must be present.
                return new System.Web.Mvc.SelectListItem[]
                        {
                            new System.Web.Mvc.SelectListItem{ Selected = ContactReasonId == 0, Text = "Select...", Value =string.Empty }
                        }.Union(Code.Util.CacheManager.GetContactReasons(System.Web.HttpContext.Current.Request.HttpMethod == "POST").Select(c =>
                                   new System.Web.Mvc.SelectListItem
                                       {
                                           Selected = c.ContactReasonId == ContactReasonId,
                                           Text = c.ContactReasonText,
                                           Value = c.ContactReasonId.ToString(System.Globalization.CultureInfo.InvariantCulture )
                                       }
                                    )
                                 );
            }
        }

        /// <summary>
        /// Returns true only when the message was added and saved; in every case the out parameter
        /// carries text for the user.
        /// </summary>
        public bool Save(out string message)
        {
            try
            {
                using (var context = new MvcDemoEntities())
                {
                    // Only a contact reason of exactly 1 is stored; any other value, null
                    // included, returns false without touching the database.
                    if (ContactReasonId == 1)
                    {
                        context.Messages.AddObject(this);

                        // The success text is assigned before SaveChanges; if saving throws, the
                        // catch below replaces it, so callers never see it paired with false.
                        message = "Your message was saved successfully. Thank you for your appreciation!";

                        // Attaching this entity to a context that is disposed right after means it
                        // is no longer tracked once Save returns.
                        context.SaveChanges();

                        return true;
                    }
                    else
                    {
                        // The non-saving branch still returns through the using block, so the
                        // context is disposed here too.
                        message = "We are sorry you were disappointed.";

                        return false;
                    }
                }
            }
            catch
            {
                // Any exception from the context, the add or the save ends here with a generic
                // message and false; the exception itself is not passed on.
                message = "An unexpected error occured.";
                return false;
            }
        }

        /// <summary>
        /// The out message starts empty and is only filled when a match is found, so an empty
        /// string means the address is unused.
        /// </summary>
        public static bool EmailAlradyExists(string email, out string validationMessage)
        {
            validationMessage = string.Empty;
            using (var context = new MvcDemoEntities())
            {
                // Any stops at the first matching row, comparing each stored address with the
                // given one ignoring case under the current culture.
                var result = context.Messages.Any(m => string.Compare(m.Email, email, StringComparison.CurrentCultureIgnoreCase) == 0);
                if (result)
                    validationMessage = "This e-mail address is already used";

                // The result is read inside the using block, so the query has finished before the
                // context is disposed.
                return result;
            }
        }
    }
}
