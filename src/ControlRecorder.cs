/*
 * Either records the mech's position, rotation and animator values once per frame, or replays such
 * a recording from the moves text asset. Recording appends one space-separated line per Update and
 * writes it all to Assets/RecordData.txt when the object is destroyed. Replay turns off the mech's
 * own control, physics body and collider, then applies one line at a time, waiting the delta
 * stored at the start of each line.
 */
using UnityEngine;
using System.IO;

public class ControlRecorder : MonoBehaviour {

	public MechController mech;
	public TextAsset moves;
	public bool recordMode=true;
	
	private string recordData;

	//playMode
	private string[] lines;
	private int currentLine = 0;
	private float lastTime = -1;
	private float nextDelta;
	private string[] nextData;

	private void Start()
	{
		if(!recordMode)
		{
			// Replay needs the mech to stay where the recording puts it, so its controllers and
			// collider are disabled and its Rigidbody removed.
			lines = moves.text.Split('\n');
			mech.enabled = false;
			mech.jumpController.enabled = false;
			mech.moveController.enabled = false;
			Destroy(mech.GetComponent<Rigidbody>());
			mech.GetComponent<Collider>().enabled = false;
		}
	}

	private void OnDestroy()
	{
		if(recordMode)
		{
			using (StreamWriter outfile = File.CreateText("Assets/RecordData.txt")) 
			{
				outfile.Write(recordData);
			}
		}
	}

	// Update is called once per frame
	private void Update () 
	{
		if(recordMode)
		{
			Vector3 pos = mech.transform.position;
			Vector3 angles = mech.transform.localEulerAngles;
			// Field 0 is the frame's deltaTime, fields 1 to 3 the position, 4 to 6 the local Euler
			// angles, and 7 to 18 the two animator floats and ten 0/1 flags.
			recordData+=Time.deltaTime + " "+pos.x+" "+pos.y+" "+pos.z+" "+angles.x+" "+angles.y+" "+angles.z+" "+GetAnimatorStates()+"\n";
		}
		else if(lastTime+nextDelta<Time.time)
		{
			var data = nextData ?? (lines[currentLine].Split(' '));
			mech.transform.position = new Vector3(float.Parse(data[1]),float.Parse(data[2]),float.Parse(data[3]));
			mech.transform.localEulerAngles = new Vector3(float.Parse(data[4]),float.Parse(data[5]),float.Parse(data[6]));
			SetAnimatorStates(float.Parse(data[7]),float.Parse(data[8]),(data[9]=="1"),(data[10]=="1"),(data[11]=="1"),(data[12]=="1"),(data[13]=="1"),(data[14]=="1"),(data[15]=="1"),(data[16]=="1"),(data[17]=="1"),(data[18]=="1"));
			currentLine ++;
			// The recording ends with a newline, so the replay stops at the empty line after its last.
			if(currentLine >= lines.Length || lines[currentLine] == "")
			{
				enabled = false;
				return;
			}
			nextData = lines[currentLine].Split(' ');
			nextDelta = float.Parse(nextData[0]);
			lastTime = Time.time;
		}
	}

	public string GetAnimatorStates()
	{
		string line = string.Empty;
		line += mech.mechAnimator.GetFloat("vSpeed")+" ";
		line += mech.mechAnimator.GetFloat("hSpeed")+" ";
		line += mech.mechAnimator.GetBool("HAxis")? "1 ": "0 ";
		line += mech.mechAnimator.GetBool("VAxis")? "1 ": "0 ";
		line += mech.mechAnimator.GetBool("Grounded")? "1 ": "0 ";
		line += mech.mechAnimator.GetBool("TouchingWall")? "1 ": "0 ";
		line += mech.mechAnimator.GetBool("InCircuit")? "1 ": "0 ";
		line += mech.mechAnimator.GetBool("OnLiane")? "1 ": "0 ";
		line += mech.mechAnimator.GetBool("OnBar")? "1 ": "0 ";
		line += mech.mechAnimator.GetBool("OnTrendMill")? "1 ": "0 ";
		line += mech.AnimatorDoubleJumpLast ? "1 ": "0 ";
		line += mech.AnimatorCircuitEnterLast ? "1 ": "0 ";
		
		// The two flags are cleared after writing, so each trigger shows up on one recorded line
		// only.
		mech.AnimatorDoubleJumpLast = false;
		mech.AnimatorCircuitEnterLast = false;

		return line;
	}

	public void SetAnimatorStates(float vSpeed, float hSpeed, bool HAxis, bool VAxis, bool Grounded, bool TouchingWall, bool InCircuit, bool OnLiane, bool OnBar, bool OnTrendMill, bool DoubleJump, bool CircuitEnter)
	{
		mech.mechAnimator.SetFloat("vSpeed",vSpeed);
		mech.mechAnimator.SetFloat("hSpeed",hSpeed);
		mech.mechAnimator.SetBool("HAxis",HAxis);
		mech.mechAnimator.SetBool("VAxis",VAxis);
		mech.mechAnimator.SetBool("Grounded",Grounded);
		mech.mechAnimator.SetBool("TouchingWall",TouchingWall);
		mech.mechAnimator.SetBool("InCircuit",InCircuit);
		mech.mechAnimator.SetBool("OnLiane",OnLiane);
		mech.mechAnimator.SetBool("OnBar",OnBar);
		mech.mechAnimator.SetBool("OnTrendMill",OnTrendMill);
		if(DoubleJump)
		{
			mech.mechAnimator.SetTrigger("DoubleJump");
		}
		if(CircuitEnter)
		{
			mech.mechAnimator.SetTrigger("CircuitEnter");
		}
	}
}
