using UnityEngine;

public static class TransformExtensions {

	/*
	 * Transform extension that performs a recursive search for the name. Ignores any string with the filter contained in it if 
	 * filter is not null. You can look for group or prefab tags by using fidn transform named without a filter
	 */
	public static Transform FindTransformNamed(this Transform target, string name, string filter = null) {


		if(filter != null && target.name.Contains(filter) == true) {
			return null;
		}

		// have we found it?
		if(target.name == name) {
			return target;
		}

		for(int i = 0; i < target.childCount; ++i) {
			Transform result = FindTransformNamed(target.GetChild(i), name, filter);
			if(result != null) {
				return result;
			}
		}

		return null;
	}

	public static Transform FindTransformWithNameThatContains(this Transform target, string containedString, string filter = null) {

		if(filter != null && target.name.Contains(filter) == true) {
			return null;
		}

		// have we found it?
		if(target.name.Contains(containedString) == true) {
			return target;
		}
		
		for(int i = 0; i < target.childCount; ++i) {
			Transform result = FindTransformWithNameThatContains(target.GetChild(i), containedString, filter);
			if(result != null) {
				return result;
			}
		}
		
		return null;
	}

}
