/* Implemented by the interactions script of each walk scene
 * To be called by InteractWithObject with the number of the object reached
 */
public interface Interactions {

	void InteractObject (int intObject);
}
