/*
 * Describes one store product. It holds inspector-serialized ids for the Unity catalog and each
 * store, plus runtime details that only the constructors fill, since their setters are private. A
 * product's identity is its Unity product id alone, so copies with different prices or receipts
 * still count as the same product.
 */
using System;
using UnityEngine;

namespace HyperCasual.Store.Purchase
{
  public class GooglePayload
  {
    public string json;
    public string signature;
  }
  
  [System.Serializable]
  public class ProductInfo
  {
    public enum ProductType 
    { 
      Consumable,
      Nonconsumable,
      Subscription,
    }
  
    [SerializeField]
    private string unityProductId;

    [SerializeField]
    private string unityEditorName;

    [SerializeField]
    private string appleName;

    [SerializeField]
    private string googlePlayName;
    
    // Server-side Keys
    
    public string UnityProductId
    {
      get 
      {
        return this.unityProductId;
      }
    }

    public string UnityEditorName
    {
      get
      {
        return this.unityEditorName;
      }
    }
    
    public string AppleName
    {
      get
      {
        return this.appleName;
      }
    }
    
    public string GooglePlayName
    {
      get 
      {
        return this.googlePlayName;
      }
    }
    
    
    // Client-side keys
    
    public string TransactionID { get; private set; }
    
    public string Receipt { get; private set; }
    
    public ProductType Type { get; private set; }
    
    public string IsoCurrencyCode { get; private set; }
    
    public string LocalizedTitle { get; private set; }
    
    public string LocalizedDescription { get; private set; }
    
    public decimal LocalizedPrice { get; private set; }
    
    public string LocalizedPriceString { get; private set; }
    
    /// <summary>
    /// Leaves the runtime properties unset, with Type defaulting to Consumable, the enum's first
    /// value.
    /// </summary>
    public ProductInfo() {}
    
    /// <summary>
    /// Builds a placeholder product with fixed text, an empty transaction id and receipt, and a
    /// price of 99.99 in USD shown as US$99.99.
    /// </summary>
    public ProductInfo(string unityProductId, ProductType type)
    {
      this.unityProductId = unityProductId;
      Type = type;
      TransactionID = string.Empty;
      Receipt = string.Empty;
      LocalizedTitle = $"Dummy {type}";
      LocalizedDescription = $"This is a fake product as {type}";
      IsoCurrencyCode = "USD";
      LocalizedPrice = 99.99M;
      LocalizedPriceString = $"US${LocalizedPrice}";
    }
    
    public ProductInfo(string unityProductId, 
      ProductType type, 
      string transactionId,
      string receipt,
      string localizedTitle, 
      string localizedDescription, 
      string isoCurrencyCode, 
      decimal localizedPrice, 
      string localizedPriceString)
    {
      this.unityProductId = unityProductId;
      Type = type;
      TransactionID = transactionId;
      Receipt = receipt;
      LocalizedTitle = localizedTitle;
      LocalizedDescription = localizedDescription;
      IsoCurrencyCode = isoCurrencyCode;
      LocalizedPrice = localizedPrice;
      LocalizedPriceString = localizedPriceString;
    }

    /// <summary>
    /// Two products are equal when their Unity product ids match, whatever their type, price or
    /// receipt, so sets and dictionaries treat them as one product.
    /// </summary>
    public override bool Equals(object obj)
    {
      ProductInfo o = obj as ProductInfo;

      return o != null && UnityProductId == o.UnityProductId;
    }

    public override int GetHashCode()
    {
      // Hashes the same id that Equals compares, so equal products share a hash code.
      return this.unityProductId.GetHashCode();
    }
  }
}
