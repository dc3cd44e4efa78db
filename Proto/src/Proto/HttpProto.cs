/*
 * Defines MemoryPack request bodies for creating, uploading and reading program and resource
 * version records, each derived from ProtoObject. Each class is partial so the MemoryPack source
 * generator can add its serializer, and each MemoryPackOrder index fixes that property's position
 * in the binary layout, so both sides must share these definitions.
 */
using MemoryPack;

namespace Proto;

[MemoryPackable]
public partial class HttpCreateProgVerRequest : ProtoObject
{
	/// <summary>
	/// Order indexes must stay unique within a class, and renumbering or reordering them breaks
	/// data written with the old layout.
	/// </summary>
	[MemoryPackOrder(0)] public string Platform { get; set; }
	
	[MemoryPackOrder(1)]
	public string Channel { get; set; }
	
	[MemoryPackOrder(2)]
	public string Mode { get; set; }

	[MemoryPackOrder(3)]
	public string Time { get; set; }
	
	[MemoryPackOrder(4)]
	public string Token { get; set; }
}

[MemoryPackable]
public partial class HttpUploadProgVerRequest : ProtoObject
{
	[MemoryPackOrder(0)]
	public string Platform { get; set; }
	
	[MemoryPackOrder(1)]
	public string Channel { get; set; }
	
	[MemoryPackOrder(2)]
	public string Mode { get; set; }
	
	[MemoryPackOrder(3)]
	public string Ver { get; set; }
	
	[MemoryPackOrder(4)]
	public string State { get; set; }
	
	[MemoryPackOrder(5)]
	public string User { get; set; }

	/// <summary>
	/// Time and Token sit at indexes 6 and 7 here, not 3 and 4 as in the create request, because
	/// Ver, State and User come before them.
	/// </summary>
	[MemoryPackOrder(6)]
	public string Time { get; set; }
	
	[MemoryPackOrder(7)]
	public string Token { get; set; }
}

[MemoryPackable]
public partial class HttpGetProgVerRequest : ProtoObject
{
	/// <summary>
	/// Unlike the other requests, this one has no Time or Token.
	/// </summary>
	[MemoryPackOrder(0)]
	public string Platform { get; set; }
	
	[MemoryPackOrder(1)]
	public string Channel { get; set; }
	
	[MemoryPackOrder(2)]
	public string Mode { get; set; }
}

[MemoryPackable]
public partial class HttpCreateResVerRequest : ProtoObject
{
	[MemoryPackOrder(0)] public string Platform { get; set; }
	
	[MemoryPackOrder(1)]
	public string Channel { get; set; }
	
	[MemoryPackOrder(2)]
	public string Mode { get; set; }

	[MemoryPackOrder(3)]
	public string Time { get; set; }
	
	[MemoryPackOrder(4)]
	public string Token { get; set; }
}

[MemoryPackable]
public partial class HttpUploadResVerRequest : ProtoObject
{
	[MemoryPackOrder(0)]
	public string Platform { get; set; }
	
	[MemoryPackOrder(1)]
	public string Channel { get; set; }
	
	[MemoryPackOrder(2)]
	public string Mode { get; set; }
	
	[MemoryPackOrder(3)]
	public string Ver { get; set; }
	
	[MemoryPackOrder(4)]
	public string State { get; set; }
	
	[MemoryPackOrder(5)]
	public string User { get; set; }

	[MemoryPackOrder(6)]
	public string Time { get; set; }
	
	[MemoryPackOrder(7)]
	public string Token { get; set; }
}
