/*
 * Models a mapping handler with a name and a comment, stored as string fields that start empty,
 * plus a single input link slot. Name and Comment read and write the field table by key, so they
 * depend on the fields added in Initialize. The link methods accept only index 0. Setting a link
 * notifies only when the slot was empty, while removing one always notifies with the previous
 * link.
 */
using System.Collections.Generic;

using Sollador.DataSpider.Framework.Assertion;
using Sollador.DataSpider.Framework.DataObjects;

namespace Sollador.DataSpider.WebStudio.Mapper.Models.CustomLogic {

  public class CustomLogicHandlerModel : MappingIOModel, NamedObject {

    public const string KeyName    = "name";
    public const string KeyComment = "comment";

    /// <summary>
    /// The single input slot; null means no input, which InputLinkCount reports as 0.
    /// </summary>
    private LinkModel inputLink;


    public CustomLogicHandlerModel(InputOutput inputOutput) : base(inputOutput) { }
    public CustomLogicHandlerModel(InputOutput inputOutput, string id) : base(inputOutput, id) { }

    protected override void Initialize() {
      base.Initialize();

      AddField(new StringField(KeyName, ""));
      AddField(new StringField(KeyComment, ""));
    }

    #region NamedObject membs

    public override string Name {
      get { return (string) Fields[KeyName].Value; }
      set { Fields[KeyName].Value = value; }
    }
    public string Comment {
      get { return (string) Fields[KeyComment].Value; }
      set { Fields[KeyComment].Value = value; }
    }

    #endregion

    #region HandlerModel membs

    /// <summary>
    /// Always 0, since index 0 is the only slot.
    /// </summary>
    public override int NextConnectableIndex(InputSource input) { return 0; }
    
    public override int InputLinkCount {
      get { return (inputLink != null) ? 1 : 0; }
    }
    public override LinkModel GetInputLink(int index) {
      Assert.Equals(index, 0, "index");
      return inputLink;
    }
    public override void SetInputLink(int index, LinkModel link) {
      Assert.Equals(index, 0, "index");
      // Replacing an existing link stores the new one silently; only filling an empty slot raises
      // the added notification.
      bool notify = (inputLink == null);
      inputLink = link;
      if (notify) NotifyInputLinkAdded(index, link);
    }
    public override void RemoveInputLink(int index) {
      Assert.Equals(index, 0, "index");
      LinkModel old = inputLink;
      inputLink = null;
      // Notifies even when the slot was already empty, passing null as the old link.
      NotifyInputLinkRemoved(index, old);
    }

    #endregion

    //////////////////////////////////////////////////////////////////////////
    // static members
    public readonly static IEnumerable<string>
      AttributeNames = System.Array.AsReadOnly(new string[] { KeyName, KeyComment });
  }
}
