/*
 * Declares four empty attributes for tagging classes as pre- or post-decoder event handlers, each
 * with a priority variant. They carry no data and can only be applied to classes.
 */
namespace CoreSystem.AdvSystem
{
	using UnityEngine;
	using System;

	[AttributeUsage(AttributeTargets.Class)]
	internal class XmlPreDecoderEventAttribute : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	internal class XmlPostDecoderEventAttribute : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	internal class XmlPreDecoderEventPriorityAttribute : Attribute {
    }

	[AttributeUsage(AttributeTargets.Class)]
	internal class XmlPostDecoderEventPriorityAttribute : Attribute {
	}
}
