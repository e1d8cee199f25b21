/*
 * Per-merchant data: a name passed to quest checks and the item IDs listed in buy mode.
 */
using UnityEngine;
using System.Collections.Generic;



using System.Xml.Serialization;


public class MerchantInfo : MonoBehaviour {

    public string merchantName;
    public List<string> itemList = new List<string>();
}
