/*
 * Data-contract types: a string-keyed dictionary whose values are ImageColorDiffDataList, a class
 * with no members.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

[DataContract]
public class ImageColorDiffDataDic : Dictionary<string,ImageColorDiffDataList>{}

[DataContract]
public class ImageColorDiffDataList
{
}
