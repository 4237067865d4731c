/// <summary>
/// Wraps an int in a class so it is shared by reference.
/// </summary>
public class RefInt{
	public int i;
	
	public RefInt(int value){
		i = value;
	}
}
