/*
 * Deep-copies an object by writing it to memory with DataContractSerializer and reading it back.
 * Shared and cyclic references are preserved, and only data-contract-serializable members are
 * carried over.
 */
using System.Runtime.Serialization;
using System.IO;


public class CloneObj {

	public static T CloneObject<T>(T source)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			DataContractSerializer serializer = new DataContractSerializer(typeof(T), new DataContractSerializerSettings { MaxItemsInObjectGraph = int.MaxValue, IgnoreExtensionDataObject = false, PreserveObjectReferences = true });
			serializer.WriteObject(memoryStream, source);
			memoryStream.Position = 0;
			return (T) serializer.ReadObject(memoryStream);
		}
	}

}
