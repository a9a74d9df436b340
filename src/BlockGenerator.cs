/*
 * Keeps a column of block sets ahead of the player's score. Each frame CheckGenerate adds sets
 * while blockScore trails the UI score plus beforeGenerateBlockSetNum, and takes each layout from
 * a weight table kept in LotsParams. Every changeProbabilityScore sets, that table is refilled
 * from a row of generateProbabilityData. The row is picked by an index that sweeps up and down
 * with noise added. Only the newest seven sets are kept.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BlockGenerator : MonoBehaviour
{
	/// <summary>
	/// Each row is a layout: column 0 places the left block, column 1 the right, and row 0 places
	/// none.
	/// </summary>
	static readonly int[,] blockData = {{0,0},{0,1},{1,0},{1,1}};

	[SerializeField] public bool isPerfectBlockGenerate;
	public UIController ui;
	public GameObject block;
	public Vector2 offsetPos;
	public float intervalY;
	public int beforeGenerateBlockSetNum;
	public LotsParams lotsParams;
	[Serializable] public class GenerateProbabilityData{
		public int[] probability; //だって出現確率の集合だしn
	}
	[Serializable] public class LotsParams{
		public int changeProbabilityScore;
		public int firstProbabilityTopIndex;
		public int topUpIndexInterval;
		public GenerateProbabilityData[] generateProbabilityData;
		Dictionary<int, int> probabilityDict;
		int prevBlockDataIndex;
		int targetProbabilityIndex;
		int topIndex;
		float toTargetSpeed;
		float probabilityIndexF;
		int noisedProbabilityIndex;

		public void InitializeProbabilityDict()		//初期化(0~1だけはじめから出現させる)
		{
			topIndex = firstProbabilityTopIndex;
			toTargetSpeed = 1.0f;
			probabilityIndexF = 0.0f;
			var data = generateProbabilityData[0];
			// Each probability array must hold at least four entries; keys 0 to 3 are the
			// blockData rows.
			probabilityDict = new Dictionary<int, int>(){
				{0, data.probability[0]},
				{1, data.probability[1]},
				{2, data.probability[2]},
				{3, data.probability[3]},
			};
		}
		public int DrawLotsBlockDataIndex(bool isPerfectBlockGenerate)	//抽選
		{
			int drawLotsBlockDataIndex = 0;
			// prevBlockDataIndex starts at 0, so the first draw also runs this branch.
			if(prevBlockDataIndex == 0){		//前に出たのがスターなら
				int removeIndex = 0;
				var value = probabilityDict[removeIndex];
				// Key 0 is taken out for this draw and put back after with its old weight, so the
				// stored table is unchanged.
				probabilityDict.Remove(removeIndex);								//引いた結果スターは出さないように
				drawLotsBlockDataIndex = ProbabilityCalclator.DetermineFromDict(probabilityDict);
				probabilityDict.Add(removeIndex, value);
			}else{
				drawLotsBlockDataIndex = ProbabilityCalclator.DetermineFromDict(probabilityDict); 
			}
			if(isPerfectBlockGenerate){
				drawLotsBlockDataIndex = 3;
			}
			prevBlockDataIndex = drawLotsBlockDataIndex;
			return drawLotsBlockDataIndex;
		}
		public void ChangeProbabilityDict(int blockScore)	//抽選テーブル「probabilityDict」を引数から
		{
			// changeProbabilityScore must be nonzero; with 5, the table changes at block scores 5,
			// 10, 15 and so on.
			if(blockScore%changeProbabilityScore == 0){
				ChangeProbabilityIndexF();
				GenerateProbabilityData targetData = generateProbabilityData[noisedProbabilityIndex];
				for(int i = 0; i < blockData.GetLength(0); i++){
					probabilityDict[i] = targetData.probability[i];		//ここでprobabilityDictの値を変える
				}
			}
		}
		void ChangeProbabilityIndexF()		//確率のindexを置き換え
		{
			probabilityIndexF += toTargetSpeed;
			noisedProbabilityIndex = NoisedProbabilityIndexInt();
			if(probabilityIndexF >= topIndex || probabilityIndexF <= 0.0f){
				ChangeToTargetSpeed();
			}
		}
		void ChangeToTargetSpeed()
		{
			if(toTargetSpeed > 0.0f){
				targetProbabilityIndex = 0;
			}else{
				topIndex += topUpIndexInterval;
				targetProbabilityIndex = topIndex;
			}
			// Each sweep aims to take firstProbabilityTopIndex+1 steps. With a first top of 3, a
			// rise at speed 1 reaches 3 and the speed becomes -0.75. On reaching 0 with
			// topUpIndexInterval 2, the top grows to 5 and the speed becomes 1.25.
			toTargetSpeed = (targetProbabilityIndex - probabilityIndexF) / (firstProbabilityTopIndex+1);
		}
		int NoisedProbabilityIndexInt()
		{
			// For example, 2.4 plus noise 0.3 rounds to 3; both clamps keep the result a valid
			// row.
			return Mathf.RoundToInt(Mathf.Clamp(Mathf.Clamp(probabilityIndexF, 0, generateProbabilityData.Length-1)+UnityEngine.Random.Range(-1.0f, 1.0f), 0, generateProbabilityData.Length-1));	//有限
		}
	}

	List<GameObject> generatedBlockSets = new List<GameObject>();
	int blockScore;

	public void ToggleIsPerfectBlockGenerate(){
		isPerfectBlockGenerate = !isPerfectBlockGenerate;
	}
	
	void Start ()
	{
		lotsParams.InitializeProbabilityDict();
		blockScore = 1;
		GenerateBlockSet(blockData.GetLength(0)-1);
		CheckGenerate(true);
	}
	void Update ()
	{
		CheckGenerate(false);
	}
	void CheckGenerate(bool isFirstGenerate)
	{
		// A jump of several points adds several sets in one frame.
		while(blockScore < ui.GetScore() + beforeGenerateBlockSetNum){
			UpdateBlockScore(isFirstGenerate);
			int blockDataIndex = lotsParams.DrawLotsBlockDataIndex(isPerfectBlockGenerate);
			GenerateBlockSet(blockDataIndex);
			DestroyBlockSet();
		}
	}
	void GenerateBlockSet(int blockDataIndex)
	{
		GameObject blockSet = new GameObject();
		blockSet.transform.parent = this.transform;
		generatedBlockSets.Add(blockSet);
		for(int i = 0; i < 2; i++){
			if(blockData[blockDataIndex,i] != 0){
				float mul = (i%2 == 0) ? (-1):(1);
				// With intervalY 2 and block score 3, y is 4 + offsetPos.y; x is mirrored for left
				// and right.
				var pos = new Vector2(mul*offsetPos.x, intervalY*(blockScore-1) + offsetPos.y);
				var gameObj = Instantiate(block, pos, Quaternion.identity, blockSet.transform);
				gameObj.GetComponent<BlockController>().SetScore(blockScore);
			}
		}
	}
	void DestroyBlockSet()
	{
		if(generatedBlockSets.Count > 7){
			var blockSet = generatedBlockSets[0];
			generatedBlockSets.RemoveAt(0);
			Destroy(blockSet);
		}
	}
	void UpdateBlockScore(bool isFirstGenerate)
	{
		blockScore += 1;
		if(!isFirstGenerate){	//初回以外
			lotsParams.ChangeProbabilityDict(blockScore);
		}
	}
}
