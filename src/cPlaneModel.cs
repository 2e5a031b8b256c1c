/*
 * Pairs an image resource name with its plane model category.
 */
using UnityEngine;
public class cPlaneModel
{
		public	string	mImageName;
		public	ePlaneModel	mModel;
		
		public	cPlaneModel(string imgName, ePlaneModel	model)
		{
				mImageName = imgName;
				mModel = model;
		}
}
