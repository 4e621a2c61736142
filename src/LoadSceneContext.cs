/*
 * Holds the WWW downloads, asset bundle create requests and async operation that belong to one
 * scene load.
 */
using UnityEngine;

public class LoadSceneContext
{
    public bool hasNormal;
    public WWW normalWWW;
    public AssetBundleCreateRequest acrNormalRequest;
    public WWW www;
    public AssetBundleCreateRequest acr;
    public AsyncOperation asyncOp;
}
