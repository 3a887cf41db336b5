/*
 * Builds a preview of the currently selected plane under this object. It first destroys any
 * earlier model and its materials. It then loads the model prefab, scales it to a fixed size and
 * puts it on the UI layer. Next it passes the model's transform to the PlaneRotate component
 * through SendMessage. Finally it tints the named part materials and sets the logo.
 */
using UnityEngine;

public class SelectPlanesModel : BaseObject {

	private GameObject modelling;
	private Material[] partMaterial;
	private Material modelLogo;
	
	public SelectPlanesModel ()
	{
	}
	void Start () {
	}
	
	public void LoadModelPlane()
	{
		// Renderer.materials hands out per-renderer copies, and destroying the GameObject does not
		// free them, so they are destroyed one by one first.
		if (modelling != null) {
			foreach (Material material in modelling.GetComponent<Renderer> ().materials) Destroy (material);
			Destroy (modelling);
		}
		modelling = Instantiate (Resources.Load<GameObject> ("Airplane/Modelling/" + gl.PlaneInfo [gl.Plane [gl.CompanyIndex] [gl.SelectedPlaneIndex].model].name));
		modelling.transform.SetParent (transform);
		modelling.transform.localPosition = Vector3.zero;
		modelling.transform.localEulerAngles = Vector3.zero;
		// Scale is 62 divided by the model's length on all three axes, so a length of 31 gives
		// scale 2 and each plane spans the same size.
		modelling.transform.localScale = new Vector3 (62 / gl.PlaneInfo [gl.Plane [gl.CompanyIndex] [gl.SelectedPlaneIndex].model].length, 62 / gl.PlaneInfo [gl.Plane [gl.CompanyIndex] [gl.SelectedPlaneIndex].model].length, 62 / gl.PlaneInfo [gl.Plane [gl.CompanyIndex] [gl.SelectedPlaneIndex].model].length);
		modelling.layer = LayerMask.NameToLayer ("UI");
		PlaneRotate rotate = GetComponent<PlaneRotate> ();
		rotate.SendMessage ("setModelling", modelling.transform);
		partMaterial = new Material[8];
		for (int _i=0; _i<8; _i++) {
			partMaterial[_i]=null;
		}
		Material[] array_material = modelling.GetComponent<Renderer> ().materials;
		for (int _i=0; _i<array_material.Length; _i++) {
			// Material instances carry Unity's " (Instance)" suffix, so it is part of each match;
			// slots that no material matches stay null.
			if (array_material[_i].name.Equals("body_1 (Instance)")) { partMaterial[0]=array_material[_i]; continue; }
			if (array_material[_i].name.Equals("body_2 (Instance)")) { partMaterial[1]=array_material[_i]; continue; }
			if (array_material[_i].name.Equals("body_3 (Instance)")) { partMaterial[2]=array_material[_i]; continue; }
			if (array_material[_i].name.Equals("wingTop (Instance)")) { partMaterial[3]=array_material[_i]; continue; }
			if (array_material[_i].name.Equals("enginebody (Instance)")) { partMaterial[4]=array_material[_i]; continue; }
			if (array_material[_i].name.Equals("backwing_1 (Instance)")) { partMaterial[5]=array_material[_i]; continue; }
			if (array_material[_i].name.Equals("backwing_2 (Instance)")) { partMaterial[6]=array_material[_i]; continue; }
			if (array_material[_i].name.Equals("body_4 (Instance)")) { partMaterial[7]=array_material[_i]; continue; }
			if (array_material[_i].name.Equals("logo (Instance)")) { modelLogo=array_material[_i]; continue; }
		}
		for (int _i=0; _i<8; _i++) {
			// Stored channels run from 0 to 255 and are divided by 255f into Unity's 0–1 range, so
			// 128 becomes about 0.502.
			if(partMaterial[_i]!=null) partMaterial[_i].color=new Color(gl.CompanyPlaneColor[0,_i,0]/255f,gl.CompanyPlaneColor[0,_i,1]/255f,gl.CompanyPlaneColor[0,_i,2]/255f);
		}
		// A negative index loads the no_logo texture and sets alpha to 0; any other index loads
		// logo_N at full opacity.
		if (gl.CompanyLogoIndex [0] < 0) {
			modelLogo.SetTexture("_MainTex",Resources.Load<Sprite>("Sprite/Logo/no_logo").texture);
			Color _color=modelLogo.color;
			_color.a=0;
			modelLogo.color=_color;
		} else if (gl.CompanyLogoIndex [0] >= 0) {
				modelLogo.SetTexture("_MainTex",Resources.Load<Sprite>("Sprite/Logo/logo_"+gl.CompanyLogoIndex[0].ToString()).texture);
				Color _color=modelLogo.color;
				_color.a=1;
				modelLogo.color=_color;
		}
	}
}
