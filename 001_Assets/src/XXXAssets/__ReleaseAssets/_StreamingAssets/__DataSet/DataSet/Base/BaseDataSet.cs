/*
 * Empty, obsolete generic data-contract class whose type argument must have a parameterless
 * constructor.
 */
using System;
using System.Runtime.Serialization;

[Obsolete]
[DataContract]
public class BaseDataSet<T> where T:new() {

}
